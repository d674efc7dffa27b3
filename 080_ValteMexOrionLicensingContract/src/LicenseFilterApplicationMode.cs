/*
 * Late or Early mode passed to AddLicenseFilter; each EnumMember serializes by its name, not its
 * number.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.Contract
{
    [DataContract(Name = "LicenseFilterApplicationMode", Namespace = ServiceContract.Namespace)]
    public enum LicenseFilterApplicationMode
    {
        [EnumMember]
        Late = 0,
        [EnumMember]
        Early = 1,
    }
}
