/*
 * Exposes one remote diagnostics service per server over WCF net.tcp: running and cancelling
 * diagnostics, reading progress, file info and data collection options, and downloading result
 * files. Instances are cached per server in a static dictionary. Every operation opens a fresh
 * channel through the proxy factory, makes one call and disposes the channel in a finally block.
 * No channel is kept between calls, so a cached instance holds only the server, the factory and
 * the file abstraction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.DiagnosticsService.Contract;
using ValteMex.Orion.Diagnostics.WebApi.Models;
using SystemInterface.IO;
using SystemWrapper.IO;

namespace ValteMex.Orion.Diagnostics.WebApi.Services
{
    public class DiagnosticsProxy : IDiagnosticsProxy
    {
        /// <summary>
        /// Process-wide cache keyed by OrionServer, so lookups depend on how that type defines
        /// equality and hashing; the concurrent dictionary lets requests on different threads share
        /// it.
        /// </summary>
        private static readonly ConcurrentDictionary<OrionServer, DiagnosticsProxy> services =
            new ConcurrentDictionary<OrionServer, DiagnosticsProxy>();

        /// <summary>
        /// Defaults to the real file system; the constructor replaces it only when given a non-null
        /// IFile, so callers passing null keep this wrapper.
        /// </summary>
        private readonly IFile file = new FileWrap();

        private readonly IProxyFactory proxyFactory;

        private readonly OrionServer orionServer;

        private readonly WcfEndpointHelper endpointHelper = new WcfEndpointHelper();

        public DiagnosticsProxy(OrionServer server, IProxyFactory proxyFactory, IFile file)
        {
            if (file != null)
            {
                this.file = file;
            }
            this.proxyFactory = proxyFactory;
            orionServer = server;
        }

        private string ServerHost => orionServer.ServerName;

        public OrionServer GetServer()
        {
            return orionServer;
        }

        public static DiagnosticsProxy GetOrCreateForServer(OrionServer server)
        {
            // The new proxy is built as the GetOrAdd argument on every call, but when an equal
            // server is already stored the stored instance is returned and the new one is dropped.
            return services.GetOrAdd(server, new DiagnosticsProxy(server, new ProxyFactory(), null));
        }

        public virtual ExecutionToken RunDiagnostics(ExecutionParameters p)
        {
            // A channel is created per call and disposed in finally, so it is released whether the
            // remote call returns or throws.
            var channel = CreateChannel();
            try
            {
                return channel.RunDiagnostics(p);
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        public virtual void CancelDiagnostics(ExecutionToken token)
        {
            var channel = CreateChannel();
            try
            {
                channel.CancelDiagnostics(token);
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        public List<DataCollectionOption> GetDataCollectionOptions()
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetDataCollectionOptions();
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        public virtual DiagnosticsProgress GetDiagnosticsProgress(ExecutionToken token)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetDiagnosticsProgress(token);
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        public virtual RemoteFileInfo GetFileInfo(ExecutionToken token)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetFileInfo(token);
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        public virtual void DownloadFile(ExecutionToken token, string pathTo)
        {
            var channel = CreateChannel();
            try
            {
                // Any existing file at the target path is removed first, so the download always
                // writes to a new file.
                if (file.Exists(pathTo))
                {
                    file.Delete(pathTo);
                }
                using (var stream = channel.DownloadFile(token))
                using (var outStream = file.Create(pathTo))
                {
                    var buffer = new byte[4096];
                    int read;
                    // Copies in 4096-byte chunks until Read returns 0 at end of stream; only the
                    // bytes actually read are written.
                    while ((read = stream.Read(buffer, 0, 4096)) > 0)
                    {
                        outStream.Write(buffer, 0, read);
                    }
                    outStream.Flush();
                }
                // Cleanup is reached only after the copy and flush finish without throwing; if the
                // download fails, the remote side is not told to clean up.
                channel.Cleanup(token);
            }
            finally
            {
                DisposeChannel(channel);
            }
        }

        private static void DisposeChannel(IDiagnosticsService channel)
        {
            // Dispose on a WCF client channel closes it, which throws when the channel has
            // faulted. That exception is swallowed so that disposing in a finally block does not
            // replace the exception from the failed call.
            try
            {
                var ctProxy = channel as IClientChannel;
                ctProxy?.Dispose();
            }
            catch (CommunicationObjectFaultedException)
            {
            }
        }

        private NetTcpBinding CreateBinding()
        {
            var binding = endpointHelper.CreateBaseBinding();
            binding.Security.Mode = SecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;
            // ReceiveTimeout is set to one hour on top of the base binding from the endpoint
            // helper.
            binding.ReceiveTimeout = TimeSpan.FromHours(1);
            return binding;
        }

        private IDiagnosticsService CreateChannel()
        {
            // The endpoint URI is built from the server's name and the fixed service name
            // "DiagnosticsService".
            return proxyFactory.CreateProxy<IDiagnosticsService>(
                endpointHelper.GetNetTcpEndointUri<IDiagnosticsService>(ServerHost, "DiagnosticsService"), CreateBinding());
        }
    }
}
