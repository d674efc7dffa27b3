/*
 * Exposes a remote certificate validation callback and applies it globally or to one
 * HttpWebRequest.
 */
using System.Net;
using System.Net.Security;

namespace ValteMex.Orion.Security.Validation
{
    public interface IRemoteCertificateValidator
    {
        RemoteCertificateValidationCallback Callback { get; }
        void ApplyGlobal();
        void Apply(HttpWebRequest request);
    }
}
