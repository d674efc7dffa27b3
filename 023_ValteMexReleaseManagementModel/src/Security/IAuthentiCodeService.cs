/*
 * Declares code-signing operations: creating the hash algorithm, signing a file with an optional
 * CodeSigningConfig, loading and validating the signing certificate, signing and checking JSON
 * data, reading a signed data file's content and verifying a file's Authenticode signature.
 */
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.ReleaseManagement.Model.Security
{
    using System.Collections;
    using System.IO;
    using System.Security.Cryptography;

    public interface IAuthentiCodeService
    {
        HashAlgorithm CreateHashAlgorithm();

        void CodeSign(FileInfo file, CodeSigningConfig config = null);

        X509Certificate2 GetSigningCertificate(CodeSigningConfig config);

        bool ValidateCertificate(X509Certificate2 certificate, bool localMachine);

        string GetJsonSignature<T>(T jsonDataModel);

        void ValidateJsonSignature(Stream jsonStream, string signField = null);

        Hashtable GetDataFileContent(FileInfo signedFile);

        void VerifyAuthenticodeSignature(FileInfo signedFile);
    }
}
