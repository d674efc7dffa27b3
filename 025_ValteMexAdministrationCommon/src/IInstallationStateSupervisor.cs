/*
 * Contract pairing each Report method with an event, so that subscribers learn when a download,
 * installation or main poller configuration completes. Download and installation reports carry a
 * hostname. The all-servers download event uses the plain EventHandler signature.
 */
using System;
using ValteMex.Administration.Contract.Events;

namespace ValteMex.Administration.Common
{
    public interface IInstallationStateSupervisor
    {
        event DownloadComplete DownloadCompletedEvent;
        void ReportDownloadCompleted(string hostname);

        event InstallationComplete InstallationCompletedEvent;
        void ReportInstallationCompleted(string hostname);

        event ConfigurationComplete MainPollerConfigurationCompletedEvent;
        void ReportMainPollerConfigurationCompleted();

        event EventHandler DownloadCompletedOnAllServersEvent;
        void ReportDownloadCompletedOnAllServers();
    }
}
