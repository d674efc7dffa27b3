using System.Linq;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// The evaluation lead: the download id, the customer's details and free-form details.
    /// </summary>
    public class EvaluationLeadInfo
    {
        public string DLUID { get; set; }

        public CustomerPersonalInfo CustomerPersonalInfo { get; set; }

        public string Details { get; set; }

        public string[] CountryItems { get; set; }

        public string[] AustraliaStateItems { get; set; }

        public string[] CanadaStateItems { get; set; }

        public string[] IndiaStateItems { get; set; }

        public string[] UnitedKingdomStateItems { get; set; }
    }

    public class CustomerPersonalInfo
    {
        public string Email { get; set; }

        public string Company { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string PhoneNumber { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public string State { get; set; }

        public string StdCode { get; set; }

        public bool? IsOptedIn { get; set; }

        /// <summary>
        /// Whether the contact details the evaluation lead needs are all filled in (ZIP code,
        /// state and area code are optional).
        /// </summary>
        public bool IsFullInfo()
        {
            return new[] { Email, Company, FirstName, LastName, PhoneNumber, Country }.All(value => !string.IsNullOrWhiteSpace(value));
        }
    }
}
