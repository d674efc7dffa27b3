/*
 * Serializable license snapshot. The parameterless constructor yields an invalid license. The full
 * constructor marks the license valid and stores version, service pack, evaluation flag, days
 * remaining and limit. IsExpired throws for an invalid license and can return true only for an
 * evaluation key.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts
{
    [DataContract(Name="LicenseInfo", Namespace="http://schema.valtemex.com/2009/07/NTA")]
    public class LicenseInfo : ILicenseInfo
    {
        /// <summary>
        /// The data contract maps private fields directly, readonly ones included, and Name keeps
        /// the wire names independent of the field names.
        /// </summary>
        [DataMember(Order = 1, Name = "IsValidLicense", IsRequired = true)] private bool _isValid = false;
        [DataMember(Order = 2, Name = "Version", IsRequired = true)] private readonly Version _version;
        /// <summary>
        /// EmitDefaultValue false leaves zero values out of the output; on read, a missing value
        /// stays 0.
        /// </summary>
        [DataMember(Order = 3, Name = "ServicePack", IsRequired = false, EmitDefaultValue = false)] private readonly int _servicePack;
        [DataMember(Order = 4 , Name = "IsEvaluationKey", IsRequired = true)] private bool _isEval;
        [DataMember(Order = 5, Name = "DaysRemaining", IsRequired = false, EmitDefaultValue = false)] private int _daysRemaining;
        [DataMember(Order = 6, Name = "LicenseLimit", IsRequired = false, EmitDefaultValue = false)] private int _licenseLimit;

        public LicenseInfo()
        {
            _isValid = false;
        }

        public LicenseInfo(Version version, int servicePack, bool isEval, int daysRemaining, int licenseLimit)
        {
            _version = version;
            _servicePack = servicePack;
            _isEval = isEval;
            _daysRemaining = daysRemaining;
            _licenseLimit = licenseLimit;
            _isValid = true;
        }

        public int ServicePack => _servicePack;
        public Version Version => _version;
        public bool IsValid => _isValid;
        public bool IsEvaluationKey => _isEval;
        public int DaysRemaining => _daysRemaining;
        public int LicenseLimit => _licenseLimit;

        public bool IsExpired
        {
            get
            {
                // Callers must check IsValid before reading IsExpired.
                if (!_isValid)
                {
                    throw new InvalidOperationException("License key is not valid");
                }

                // A non-evaluation key is reported as not expired whatever DaysRemaining holds.
                if (!_isEval)
                {
                    return false;
                }

                // Zero or negative days count as expired, e.g. 0 days left is expired and 1 is
                // not.
                return _daysRemaining <= 0;
            }
        }

    }
}
