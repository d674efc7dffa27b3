/*
 * Declares a downloader that turns an install chain model into a Uri result.
 */
using System;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public interface IActiveDiagnosticsDownloader
    {
        Uri Download(InstallChainModel installChainModel);
    }
}
