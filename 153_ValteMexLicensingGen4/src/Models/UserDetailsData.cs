namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Registration contact details.
    /// </summary>
    public class UserDetailsData
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }
    }
}
