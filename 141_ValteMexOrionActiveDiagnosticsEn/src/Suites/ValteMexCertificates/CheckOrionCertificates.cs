/*
 * Verifies that the local machine holds a usable ValteMex-Orion certificate. It finds the
 * certificate in the machine's personal store, reads its RSA private key and round-trips a fixed
 * text through public-key encryption and private-key decryption. Each failing step returns a
 * Failure with its own message and the same certificate resolution, and Success is returned only
 * after the decrypted text matches. Errors while reading the private key are logged and turned
 * into results, but the encryption round trip runs outside any try, so exceptions there leave the
 * method.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.ValteMexCertificates
{
    [DiagnosticSuite(typeof(Resources), "LIBCODE_PS0_97")]
    public class CheckOrionCertificates : DiagnosticSuite
    {
        private static readonly Log Log = new Log();

        [Diagnostic(typeof(Resources),"LIBCODE_PS0_98", Priority = 1, ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OnDemandClientScanForIssues | ExecutionContext.SuiteExecutionScenarioOptions.OnDemandLocal | ExecutionContext.SuiteExecutionScenarioOptions.OnLoginLocalScanForIssues, PreflightRole = ExecutionContext.PreflightSuiteRole.PreflightRelevant)]
        public IDiagnosticResult VerifyValteMexOrionCertificate()
        {
            var cert = GetCertificate($"CN={"ValteMex-Orion"}");
            if (cert == null)
            {
                var diagnosticResult = Failure(string.Format(Resources.LIBCODE_PS0_99, "ValteMex-Orion"));
                diagnosticResult.Resolution = Resources.SWCertificate_resolution;
                return diagnosticResult;
            }

            // A CryptographicException gets its own message. Any other exception, including an
            // InvalidCastException when the key is not an RSACryptoServiceProvider, is reported
            // with its full text.
            RSACryptoServiceProvider privateKey;
            try
            {
                privateKey = GetPrivateKeyFromCertificate(cert);
            }
            catch (CryptographicException ex)
            {
                Log.Error(ex.ToString());
                var diagnosticResult = Failure(string.Format(Resources.LIBCODE_PS0_100, "ValteMex-Orion"));
                diagnosticResult.Resolution = Resources.SWCertificate_resolution;
                return diagnosticResult;
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                var diagnosticResult = Failure(string.Format(Resources.LIBCODE_PS0_104, "ValteMex-Orion", ex.ToString()));
                diagnosticResult.Resolution = Resources.SWCertificate_resolution;
                return diagnosticResult;
            }

            if (privateKey == null)
            {
                var diagnosticResult = Failure(string.Format(Resources.LIBCODE_PS0_101, "ValteMex-Orion"));
                diagnosticResult.Resolution = Resources.SWCertificate_resolution;
                return diagnosticResult;
            }

            // The text is encrypted with the public key and decrypted with the private key, so a
            // match shows that the two keys belong together and that the private key is usable;
            // the comparison ignores case.
            var encryptedData = Encrypt(cert, "ValteMex Orion Core");
            var decryptedData = Decrypt(cert, encryptedData);
            if (string.Compare("ValteMex Orion Core", decryptedData, StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                var diagnosticResult = Failure(string.Format(Resources.LIBCODE_PS0_102, "ValteMex-Orion"));
                diagnosticResult.Resolution = Resources.SWCertificate_resolution;
                return diagnosticResult;
            }

            return Success(Resources.LIBCODE_PS0_103);
        }

        private static X509Certificate2 GetCertificate(string certificateFindPattern)
        {

            // Searches the LocalMachine My store by full subject name and, because validOnly is
            // false, includes certificates that are not currently valid. Zero matches and more
            // than one match both yield null, which the caller reports as a missing certificate.
            var x509Store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            x509Store.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);

            var certificates = x509Store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, certificateFindPattern, false);

            return certificates.Count == 1 ? certificates[0] : null;
        }

        private RSACryptoServiceProvider GetPublicKeyFromCertificate(X509Certificate2 certificate)
        {
            return (RSACryptoServiceProvider)certificate.PublicKey.Key;
        }

        private static RSACryptoServiceProvider GetPrivateKeyFromCertificate(X509Certificate2 certificate)
        {
            return (RSACryptoServiceProvider)certificate.PrivateKey;
        }

        private static string Decrypt(X509Certificate2 certificate, string data)
        {
            var privateKey = GetPrivateKeyFromCertificate(certificate);
            // The false argument selects PKCS#1 v1.5 padding rather than OAEP, matching Encrypt.
            // Both sides use Encoding.Default, so the round trip compares text in the same code
            // page.
            var decryptedData = privateKey.Decrypt(Convert.FromBase64String(data), false);
            return Encoding.Default.GetString(decryptedData, 0, decryptedData.Length);
        }

        private string Encrypt(X509Certificate2 certificate, string data)
        {
            var publicKey = GetPublicKeyFromCertificate(certificate);
            var encryptedData = publicKey.Encrypt(Encoding.Default.GetBytes(data), false);
            return Convert.ToBase64String(encryptedData);
        }
    }
}
