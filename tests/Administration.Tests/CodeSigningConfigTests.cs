using System.IO;
using ValteMex.ReleaseManagement.Model.Security;
using Xunit;

namespace Administration.Tests
{
    public class CodeSigningConfigTests
    {
        [Fact]
        public void DefaultsOfCertificateAndPasswordFileLieInTheConfiguredSecureStore()
        {
            var store = Path.Combine(Path.GetTempPath(), "signing-store");

            var config = new CodeSigningConfig { SecureStore = store }.AddDefaults();

            Assert.Equal(Path.Combine(store, "valtemex.pfx"), config.Certificate);
            Assert.Equal(Path.Combine(store, "private key.txt"), config.PasswordFile);
        }
    }
}
