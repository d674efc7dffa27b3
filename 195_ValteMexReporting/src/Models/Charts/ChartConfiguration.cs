using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Reporting.Models.Charts
{
    /// <summary>
    /// Chart definition; RefId and the display titles are inherited from ConfigurationData.
    /// </summary>
    [DataContract]
    public class ChartConfiguration : ConfigurationData
    {
    }
}
