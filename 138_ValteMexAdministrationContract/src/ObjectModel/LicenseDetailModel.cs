/*
 * Carries the details of one license as a data contract in which every property is a data member,
 * so all of them travel on the wire.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [DataContract]
    public class LicenseDetailModel
    {
        [DataMember] public string ActivationKey { get; set; }
        [DataMember] public string ProductName { get; set; }
        [DataMember] public DateTime MaintenanceExpiration { get; set; }
        [DataMember] public DateTime Expiration{ get; set; }
        [DataMember] public bool IsExpired { get; set; }
        [DataMember] public LicenseTypeEnum LicenseType { get; set; }
        [DataMember] public bool IsTempKey { get; set; }
        [DataMember] public bool IsOldBundle { get; set; }
        [DataMember] public IEnumerable<Gen4Feature> Features { get; set; }

        /// <summary>
        /// Lets serializers and callers create an empty instance and fill the properties one by
        /// one.
        /// </summary>
        public LicenseDetailModel()
        {

        }

        /// <summary>
        /// The argument order differs from the property order, with productName first and
        /// activationKey seventh; IsOldBundle is not a parameter and stays false.
        /// </summary>
        public LicenseDetailModel(string productName, DateTime maintenanceExpiration, DateTime expiration, bool isExpired, LicenseTypeEnum licenseType, bool isTempKey, string activationKey, IEnumerable<Gen4Feature> features)
        {
            ActivationKey = activationKey;
            ProductName = productName;
            MaintenanceExpiration = maintenanceExpiration;
            Expiration = expiration;
            IsExpired = isExpired;
            LicenseType = licenseType;
            IsTempKey = isTempKey;
            Features = features;
        }
    }
}
