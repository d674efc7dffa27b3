using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Castle.DynamicProxy;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Logger;
using ValteMex.ReleaseManagement.Model.Security;
using Xunit;

namespace Administration.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void CommandOutputIsReturnedWhenTheCommandAlsoWritesMuchToStandardError()
        {
            var startInfo = new ProcessStartInfo("sh", "-c \"head -c 1000000 /dev/zero >&2; echo done\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            var run = Task.Run(() => new ProcessProvider().GetProcessStdOutput(startInfo));

            Assert.True(run.Wait(TimeSpan.FromSeconds(60)));
            Assert.Equal("done", run.Result.Trim());
        }

        // The catalog's Authenticode service (023): the catalog lists one installer, whose
        // signature check fails as it does for an unsigned file.
        private class UnsignedInstallerCatalog : IInterceptor
        {
            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case nameof(IAuthentiCodeService.GetDataFileContent):
                        invocation.ReturnValue = new Hashtable { { "setup.exe", "" } };
                        break;
                    case nameof(IAuthentiCodeService.CreateHashAlgorithm):
                        invocation.ReturnValue = SHA512.Create();
                        break;
                    case nameof(IAuthentiCodeService.VerifyAuthenticodeSignature):
                        throw new SecurityException("Authenticode verification NotSigned.");
                }
            }
        }

        [Fact]
        public void AnInstallerListedInTheCatalogIsRejectedWhenItsSignatureCheckFails()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "catalog-" + Guid.NewGuid().ToString("N")));
            try
            {
                File.WriteAllText(Path.Combine(dir.FullName, "setup.exe"), "installer");
                var catalogFile = new FileInfo(Path.Combine(dir.FullName, "files.cat"));
                File.WriteAllText(catalogFile.FullName, "catalog");
                var authentiCode = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IAuthentiCodeService>(new UnsignedInstallerCatalog());

                var catalog = new FileCatalog(authentiCode, new ValteMexLogAdapter(typeof(FileCatalog)));

                Assert.Throws<SecurityException>(() => catalog.VerifySignature(catalogFile));
            }
            finally
            {
                dir.Delete(true);
            }
        }
    }
}
