using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    ///<summary>
    /// The tier of HC package.
    /// </summary>
    [DataContract(Name = "HCLicenseTier", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public enum HCLicenseTier
    {
        /// <summary>
        /// Declared first, so it is 0 and the default when no value is sent.
        /// </summary>
        [EnumMember]
        Essentials,

        [EnumMember]
        Advanced
    }
}
