using Newtonsoft.Json;
using ValteMex.ReleaseManagement.Model.JsonConverters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>
    /// Unknown names deserialize to Undetected, the zero value. Numeric values are implicit and
    /// follow declaration order, not release order, so inserting a member shifts every later value
    /// and changes any stored numbers.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverterExt))]
    public enum OsVersions
    {
        Undetected,
        WindowsXp, // Microsoft Windows XP
        WindowsServer2003, // Microsoft Windows Server 2003
        WindowsServer2003Sp1, // Microsoft Windows Server 2003 SP1
        WindowsServer2003Sp2, // Microsoft Windows Server 2003 SP2
        WindowsServer2003R2, // Microsoft Windows Server 2003 R2
        WindowsServer2003R2Sp1, // Microsoft Windows Server 2003 R2 with SP1
        WindowsServer2003R2Sp2, // Microsoft Windows Server 2003 R2 with SP2
        WindowsVista, // Microsoft Windows Vista"
        WindowsVistaSp1, // Microsoft Windows Vista SP1
        WindowsVistaSp2, // Microsoft Windows Vista SP2
        WindowsServer2008, // Microsoft Windows Server 2008
        WindowsServer2008Sp2, // Microsoft Windows Server 2008 SP2
        WindowsServer2008R2, // Microsoft Windows Server 2008 R2
        WindowsServer2008R2Sp1, // Microsoft Windows Server 2008 R2 SP1
        Windows7, // Microsoft Windows 7
        Windows7Sp1, // Microsoft Windows 7 SP1
        WindowsServer2012, // Microsoft Windows Server 2012
        WindowsServer2012R2, // Microsoft Windows Server 2012 R2
        Windows8, // Microsoft Windows 8
        Windows81, // Microsoft Windows 8.1
        Windows10, // Microsoft Windows 10 (client and server)
        WindowsServer2016, // Microsoft Windows Server 2016
        WindowsServer2019, // Microsoft Windows Server 2019
        WindowsServer2022, // Microsoft Windows Server 2022
        Windows11, // Microsoft Windows 11
    }
}
