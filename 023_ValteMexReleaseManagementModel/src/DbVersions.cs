/*
 * Database server versions, written to JSON as member names by StringEnumConverterExt. Values
 * follow declaration order from 0, so Undetected is 0 and SQL2005SP1 is 2. Undetected is also what
 * a name the converter cannot parse reads as.
 */
using Newtonsoft.Json;
using ValteMex.ReleaseManagement.Model.JsonConverters;

namespace ValteMex.ReleaseManagement.Model
{
    [JsonConverter(typeof(StringEnumConverterExt))]
    public enum DbVersions
    {
        Undetected,
        SQL2005,
        SQL2005SP1,
        SQL2005SP2,
        SQL2005SP3,
        SQL2005SP4,
        SQL2008,
        SQL2008SP1,
        SQL2008SP2,
        SQL2008SP3,
        SQL2008SP4,
        SQL2008R2,
        SQL2008R2SP1,
        SQL2008R2SP2,
        SQL2008R2SP3,
        SQL2012,
        SQL2012SP1,
        SQL2012SP2,
        SQL2012SP3,
        SQL2012SP4,
        SQL2014,
        SQL2014SP1,
        SQL2014SP2,
        SQL2016,
        SQL2016SP1,
        SQL2016SP2,
        SQL2017,
        SQL2019,
        SQL2022,
        Oracle112,
        Oracle111,
        Oracle121,
        NoDb,
        AzureSql2016,
    }
}
