namespace ValteMex.Licensing.Gen4.Models
{
    public class ProxyDetails
    {
        public bool DisallowProxyUse { get; set; }

        public string ProxyUri { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
