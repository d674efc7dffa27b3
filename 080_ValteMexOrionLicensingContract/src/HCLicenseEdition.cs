/*
 * Without explicit values Standard is 0 and therefore the default; EnumMember serializes members
 * by name, not by number.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    ///<summary>
    /// The edition of HC package.
    /// </summary>
    [DataContract(Name = "HCLicenseEdition", Namespace = "http://schemas.valtemex.com/2016/Orion/Licensing")]
    public enum HCLicenseEdition
    {
        [EnumMember]
        Standard,
    
        [EnumMember]
        Enterprise
    }
}
