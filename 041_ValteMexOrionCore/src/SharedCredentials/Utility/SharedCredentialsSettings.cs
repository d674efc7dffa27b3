using System;
using ValteMex.Settings;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    /// <summary>
    /// Settings of the shared-credential store: whether reads are answered from CredentialCache,
    /// and how long the cached list lives.
    /// </summary>
    internal class SharedCredentialsSettings : SettingsBase
    {
        public static readonly SharedCredentialsSettings Instance = new SharedCredentialsSettings();

        [Setting(Default = false, Description = "Shared credentials: read credentials from the in-memory cache")]
        public bool SharedCredentialCacheEnabled;

        [Setting(Default = "00:05:00", Description = "Shared credentials: lifetime of the cached credential list")]
        public TimeSpan SharedCredentialCacheRefreshInterval;
    }
}
