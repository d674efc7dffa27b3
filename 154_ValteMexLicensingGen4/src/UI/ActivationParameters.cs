using System;

namespace ValteMex.Licensing.Gen4.UI
{
    /// <summary>
    /// Product and outcome of one activation, shared by the splash and the wizard scenes.
    /// </summary>
    internal class ActivationParameters
    {
        public string ProductName { get; set; }
        public string ProductFriendlyName { get; set; }
        public Version ProductVersion { get; set; }
        public int LicenseVersion { get; set; }
        public DateTime ProductRtmDate { get; set; }
        public string ActivationKey { get; set; }
        public bool Success { get; set; }
        public string ActivationResultErrorMessage { get; set; }
    }

    /// <summary>
    /// Contact details entered during registration.
    /// </summary>
    internal class ActivationUserParameters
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
