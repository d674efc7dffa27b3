using System;

namespace ValteMex.Licensing.Gen4.Models
{
    internal class ActivationDetails
    {
        public string ActivationKey { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ProductName { get; set; }
        public int LicenseVersion { get; set; }
        public Version ProductVersion { get; set; }
        public DateTime ProductRtmDate { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public int AmountToActivate { get; set; }
        public string PreviousMachineId { get; set; }
    }
}
