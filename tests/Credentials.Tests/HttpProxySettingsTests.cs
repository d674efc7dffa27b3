using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Threading;
using ValteMex.Orion.Core.Common.Configuration;
using Xunit;

namespace Credentials.Tests
{
    public class HttpProxySettingsTests
    {
        [Fact]
        public void ProxyFromTheSettingsStoreGoesOutWithoutTheCredentialItCannotRead()
        {
            // The host's part: the settings store (settings.json) carries the proxy of this machine.
            var settingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "settings.json");
            using (Shared.MachineFileLock.TakeSettings()) {
            Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
            var previous = File.Exists(settingsFile) ? File.ReadAllText(settingsFile) : null;
            File.WriteAllText(settingsFile, "{ \"Orion.HttpProxy.Uri\": \"http://127.0.0.1:3128\", \"Orion.HttpProxy.CredentialId\": \"5\", \"Orion.HttpProxy.BypassOnLocalExceptions\": \" intranet, ,build-server \" }");
            try
            {
                var settings = HttpProxySettings.Instance;
                for (var i = 0; i < 100 && settings.Uri == null; i++)
                    Thread.Sleep(100);

                Assert.Equal("http://127.0.0.1:3128", settings.Uri);
                Assert.Equal(5, settings.CredentialId);
                Assert.Equal(new[] { "intranet", "build-server" }, settings.BypassOnLocalExceptions);

                // The stored credential is read from the SQL store, and no database is configured here.
                var error = Assert.Throws<ApplicationException>(() => settings.Credential);
                Assert.Equal("No connectionstring provider specified.", error.Message);
                Assert.False(settings.IsValid);

                var proxy = Assert.IsType<WebProxy>(settings.AsWebProxy());
                Assert.Equal(new Uri("http://127.0.0.1:3128"), proxy.Address);
                Assert.Null(proxy.Credentials);
                Assert.True(proxy.BypassProxyOnLocal);

                var binding = new BasicHttpBinding();
                settings.SetBinding(binding);
                Assert.True(binding.UseDefaultWebProxy);
                Assert.Equal(HttpProxyCredentialType.Basic, binding.Security.Transport.ProxyCredentialType);
            }
            finally
            {
                File.WriteAllText(settingsFile, previous ?? "{}"); // kept, so other writers' changes reach the stores that watch it
            }
            }
        }
    }
}
