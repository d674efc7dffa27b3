/*
 * Chooses the form of query results. The EnumMember values fix the serialized names, independent
 * of the member names.
 */
using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2
{
    [DataContract(
        Namespace = "http://schemas.valtemex.com/2007/08/informationservice/queryoptions",
        Name = "QueryOutputFormat")]
    public enum QueryOutputFormat
    {
        [EnumMember(Value = "Xml")]
        Xml,

        [EnumMember(Value = "DataTable")]
        DataTable
    }
}
