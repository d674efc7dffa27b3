/*
 * Declares one parameterless operation that supplies a ZipInfo for a stream report.
 */
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IStreamReportProvider
    {
        ZipInfo GetZipInfo();
    }
}
