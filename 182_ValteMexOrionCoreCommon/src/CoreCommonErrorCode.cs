using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The error a CoreError reports; its message template is the "strErr" resource of the
    /// member's name.
    /// </summary>
    [DataContract(Name = "CoreCommonErrorCode", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public enum CoreCommonErrorCode
    {
        [EnumMember] Ok = 0,
        [EnumMember] ServerError = 1
    }
}
