/*
 * Builds DiagnosticDownloader instances that share one proxy factory and one logger factory, while
 * each gets its own reporter and sleep interval. Every Create call starts a new background
 * download thread.
 */
using System;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Orion.Diagnostics.WebApi.Services;

namespace ValteMex.Orion.Diagnostics.WebApi.Hubs
{
    public class DiagnosticDownloaderFactory : IDiagnosticDownloaderFactory
    {
        private readonly DiagnosticsProxyFactory diagFactory;
        private readonly Func<Type, ILogger> loggerFactory;

        public DiagnosticDownloaderFactory(DiagnosticsProxyFactory diagFactory, Func<Type, ILogger> loggerFactory)
        {
            this.diagFactory = diagFactory;
            this.loggerFactory = loggerFactory;
        }

        public IDiagnosticDownloader Create(IDiagnosticsReporter reporter, int sleepInterval)
        {
            var downloader = new DiagnosticDownloader(diagFactory, reporter, this.loggerFactory, sleepInterval);
            return downloader;
        }
    }
}
