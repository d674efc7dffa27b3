using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    /// <summary>
    /// There is no parameterless constructor. DataContractSerializer does not need one, but other
    /// serializers or binders may.
    /// </summary>
    [DataContract(Name = "HCLicenseType", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public class HCLicenseType
    {
        /// <summary>
        /// HC license type
        /// </summary>
        /// <param name="edition">Either Standard or Enterprise edition</param>
        /// <param name="tier">Either Essentials or Advanced tier</param>
        /// <param name="isExpired">The license has expired when computing the type</param>
        public HCLicenseType(HCLicenseEdition edition, HCLicenseTier tier, bool isExpired = false)
        {
            Edition = edition;
            Tier = tier;
            IsExpired = isExpired;
        }
        
        [DataMember]
        public HCLicenseEdition Edition { get; set; }
        
        [DataMember]
        public HCLicenseTier Tier { get; set; }

        [DataMember]
        public bool IsExpired { get; set; }
    }
}
