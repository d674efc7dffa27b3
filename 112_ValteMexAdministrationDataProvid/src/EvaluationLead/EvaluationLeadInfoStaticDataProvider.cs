namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The fixed choices of the evaluation form: the countries (English name to ISO region code,
    /// taken from the framework's region data) and the states of the countries the form asks one for.
    /// </summary>
    public static class EvaluationLeadInfoStaticDataProvider
    {
        public static Dictionary<string, string> GetCountries()
        {
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(culture => new RegionInfo(culture.Name))
                .GroupBy(region => region.EnglishName)
                .OrderBy(group => group.Key)
                .ToDictionary(group => group.Key, group => group.First().TwoLetterISORegionName);
        }

        public static string[] GetAustraliaStates()
        {
            return new[]
            {
                "Australian Capital Territory", "New South Wales", "Northern Territory", "Queensland",
                "South Australia", "Tasmania", "Victoria", "Western Australia"
            };
        }

        public static string[] GetCanadaStates()
        {
            return new[]
            {
                "Alberta", "British Columbia", "Manitoba", "New Brunswick", "Newfoundland and Labrador",
                "Northwest Territories", "Nova Scotia", "Nunavut", "Ontario", "Prince Edward Island",
                "Quebec", "Saskatchewan", "Yukon"
            };
        }

        public static string[] GetIndiaStates()
        {
            return new[]
            {
                "Andaman and Nicobar Islands", "Andhra Pradesh", "Arunachal Pradesh", "Assam", "Bihar",
                "Chandigarh", "Chhattisgarh", "Dadra and Nagar Haveli and Daman and Diu", "Delhi", "Goa",
                "Gujarat", "Haryana", "Himachal Pradesh", "Jammu and Kashmir", "Jharkhand", "Karnataka",
                "Kerala", "Ladakh", "Lakshadweep", "Madhya Pradesh", "Maharashtra", "Manipur", "Meghalaya",
                "Mizoram", "Nagaland", "Odisha", "Puducherry", "Punjab", "Rajasthan", "Sikkim",
                "Tamil Nadu", "Telangana", "Tripura", "Uttar Pradesh", "Uttarakhand", "West Bengal"
            };
        }

        public static string[] GetUnitedKingdomStates()
        {
            return new[] { "England", "Northern Ireland", "Scotland", "Wales" };
        }
    }
}
