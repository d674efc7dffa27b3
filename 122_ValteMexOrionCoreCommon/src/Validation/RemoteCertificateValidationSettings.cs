using System;
using ValteMex.Orion.Security.Validation;
using ValteMex.Settings;

namespace ValteMex.Orion.Core.Common.Validation
{
    /// <summary>
    /// The checks made on remote servers' certificates, from the settings (chain and name checked,
    /// revocation not, unless set otherwise).
    /// </summary>
    public class RemoteCertificateValidationSettings : SettingsBase, IRemoteCertificateValidationPolicy
    {
        private RemoteCertificateValidationSettings() { }

        public static RemoteCertificateValidationSettings Instance => LazyInstance.Value;
        private static readonly Lazy<RemoteCertificateValidationSettings> LazyInstance = new Lazy<RemoteCertificateValidationSettings>(() => new RemoteCertificateValidationSettings());

        [Setting(Default = true, Description = "Reject remote certificates with chain errors")]
        public bool CheckOnCertificateChainErrors { get; internal set; }

        [Setting(Default = false, Description = "Reject remote certificates that are revoked")]
        public bool CheckOnCertificateRevocation { get; internal set; }

        [Setting(Default = true, Description = "Reject remote certificates whose name does not match the server")]
        public bool CheckOnCertificateNameMismatch { get; internal set; }
    }
}
