// Stand-in for WSE 3.0 (Microsoft.Web.Services3.Security*) token and configuration types the licensing client names.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;

namespace Microsoft.Web.Services3.Security
{
    [Flags]
    public enum SignatureOptions
    {
        IncludeNone = 0,
        IncludeAddressing = 1,
        IncludeTimestamp = 2,
        IncludeSoapBody = 4,
        IncludeBody = 4,
        IncludeAction = 8,
        IncludeHeaders = 16,
        IncludeSoapFaults = 32
    }
}

namespace Microsoft.Web.Services3.Security.Tokens
{
    public abstract class SecurityToken
    {
    }

    public class X509SecurityToken : SecurityToken
    {
        public X509SecurityToken(X509Certificate2 certificate) { Certificate = certificate; }

        public X509Certificate2 Certificate { get; }
    }

    public interface ISecurityTokenManager
    {
        string DefaultKeyAlgorithm { get; set; }
    }

    public class SecurityTokenManager : ISecurityTokenManager
    {
        private static readonly Dictionary<string, SecurityTokenManager> managers = new Dictionary<string, SecurityTokenManager>();

        public string DefaultKeyAlgorithm { get; set; }

        public static ISecurityTokenManager GetSecurityTokenManagerByTokenType(string tokenType)
        {
            lock (managers)
            {
                SecurityTokenManager m;
                if (!managers.TryGetValue(tokenType, out m))
                    managers[tokenType] = m = new SecurityTokenManager();
                return m;
            }
        }
    }
}

namespace Microsoft.Web.Services3.Security.Configuration
{
    public class SecurityConfiguration : ConfigurationElement
    {
    }

    public class TimeToleranceConfigElement : ConfigurationElement
    {
    }

    public class BinarySecurityTokenManagerCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement() { return new TimeToleranceConfigElement(); }

        protected override object GetElementKey(ConfigurationElement element) { return element; }
    }
}

namespace Microsoft.Web.Services3.Configuration
{
    using Microsoft.Web.Services3.Security.Configuration;

    public static class WebServicesConfiguration
    {
        public static SecurityConfiguration SecurityConfiguration { get; } = new SecurityConfiguration();
    }
}
