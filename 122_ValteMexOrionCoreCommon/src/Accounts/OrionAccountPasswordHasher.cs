/*
 * Holds the stored result of hashing a password, namely the hash text, its salt and the protocol
 * used, as immutable values set once in the constructor. It also adds an extension that tells
 * whether a protocol treats passwords as case-sensitive, which holds only for RFC2898_V1_CS.
 */
using System.Security.Cryptography;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Accounts.PasswordPolicy;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.Accounts
{
    public class PasswordHashInfo
    {
        public PasswordHashInfo(string hash, string salt, PasswordProtocol protocolVersion)
        {
            Hash = hash;
            Salt = salt;
            ProtocolVersion = protocolVersion;
        }
        public string Hash { get; }
        public string Salt { get; }
        public PasswordProtocol ProtocolVersion { get; }
    }

    public static class PasswordProtocolExtensions
    {
        public static bool IsCaseSensitive(this PasswordProtocol passwordProtocol) =>
            passwordProtocol == PasswordProtocol.RFC2898_V1_CS;
    }
}
