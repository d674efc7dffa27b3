using System;

namespace ValteMex.Orion.Core.Common
{
    public class LicenseInfoModel
    {
        public string LicenseName { get; set; }
        public int DaysRemainingCount { get; set; }

        public DateTime LicenseExpiration { get; set; } 
       
        public DateTime MaintenanceExpiration { get; set; }

        public bool IsEvaluation { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// This value tells if the given license has been marked as "hidden"
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Zero days left already counts as expired, so a license on its last day with a count of 0
        /// reports IsExpired as true.
        /// </summary>
        public bool IsExpired => DaysRemainingCount <= 0;

        /// <summary>
        /// This value tells if the given license is subscription license
        /// </summary>
        public bool IsSubscription { get; set; }

        public string LicenseKey { get; set; }
    }
}
