/*
 * Exposes a string-to-string alias map. The property itself cannot be reassigned, but the
 * dictionary's contents can be changed.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Contract.Installer
{
    public interface IInstallerCredentialEncryptingAliases
    {
        Dictionary<string, string> CredentialAliases { get; }
    }
}
