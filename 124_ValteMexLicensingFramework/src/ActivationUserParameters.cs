// Contact details the user enters in the activation wizard, passed on with the activation request.
namespace ValteMex.Licensing.Framework
{
    public class ActivationUserParameters
    {
        public ActivationUserParameters(string firstName, string lastName, string email, string phone)
        {
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            Phone = phone;
        }

        public string FirstName { get; }
        public string LastName { get; }
        public string Email { get; }
        public string Phone { get; }
    }
}
