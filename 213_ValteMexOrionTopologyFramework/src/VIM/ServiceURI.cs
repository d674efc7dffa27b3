namespace ValteMex.VIM.Common.Models
{
    /// <summary>
    /// The address of a virtualization manager's service.
    /// </summary>
    public class ServiceURI
    {
        public long Id { get; set; }

        public string URI { get; set; }
    }
}
