using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Utils.Logger;
using SystemWrapper;
using SystemWrapper.IO;
using Xunit;

namespace Administration.Tests
{
    public class DownloadTests : IDisposable
    {
        private static readonly byte[] Installer = CreateInstaller();
        private readonly HttpListener listener = new HttpListener();
        private readonly string prefix;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "admin-download-" + Guid.NewGuid().ToString("N"));

        public DownloadTests()
        {
            prefix = $"http://127.0.0.1:{(global::Shared.FreePort.OnLoopback())}/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
            Directory.CreateDirectory(folder);
        }

        // The installer repository: serves Core.msi, answers 404 for anything else.
        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                if (context.Request.Url.AbsolutePath == "/core/Core.msi")
                {
                    context.Response.ContentLength64 = Installer.Length;
                    context.Response.OutputStream.Write(Installer, 0, Installer.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }

                context.Response.Close();
            }
        }

        private static byte[] CreateInstaller()
        {
            var bytes = new byte[300 * 1024];
            new Random(7).NextBytes(bytes);
            return bytes;
        }

        private static string Sha256(byte[] bytes)
        {
            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", string.Empty);
            }
        }

        // The admin host's request factory: a plain HTTP request.
        private class RequestFactory : IRequestFactory
        {
            public HttpWebRequest CreateRequest(Uri url) => (HttpWebRequest)WebRequest.Create(url);
        }

        private WebDownloader CreateDownloader()
        {
            Func<Type, ValteMex.Administration.Contract.Logger.ILogger> loggerFactory = type => new ValteMexLogAdapter(type);
            var checksumVerifier = new ChecksumVerifier(new FileWrap(), loggerFactory);
            var paths = new InstallerPathsProvider(new DirectoryWrap(), new EnvironmentWrap(), checksumVerifier, loggerFactory);
            return new WebDownloader(loggerFactory, new RequestFactory(), new Options(), paths);
        }

        [Fact]
        public void InstallerIsDownloadedAndItsChecksumVerified()
        {
            var destination = Path.Combine(folder, "Core.msi");

            using (var downloader = CreateDownloader())
            {
                var status = downloader.DownloadFile(new Uri(prefix + "core/Core.msi"), destination).Result;

                Assert.Equal(ProgressStatus.Succeeded, status);
            }

            Assert.Equal(Installer, File.ReadAllBytes(destination));
            var verifier = new ChecksumVerifier(new FileWrap(), type => new ValteMexLogAdapter(type));
            Assert.Equal(ChecksumVerificationStatus.CorrectChecksum, verifier.VerifyChecksum(destination, Sha256(Installer).ToLowerInvariant()).Status);
            Assert.Equal(ChecksumVerificationStatus.InvalidChecksum, verifier.VerifyChecksum(destination, Sha256(new byte[1])).Status);
            Assert.Equal(ChecksumVerificationStatus.MissingFile, verifier.VerifyChecksum(destination + ".missing", Sha256(Installer)).Status);
        }

        [Fact]
        public void MissingInstallerEndsAsFailedDownload()
        {
            using (var downloader = CreateDownloader())
            {
                var status = downloader.DownloadFile(new Uri(prefix + "core/Missing.msi"), Path.Combine(folder, "Missing.msi")).Result;

                Assert.Equal(ProgressStatus.Failed, status);
            }
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(folder, true);
        }
    }
}
