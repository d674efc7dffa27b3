/*
 * Installs a process-wide server certificate check. The caller's ValidationPolicy is mapped to the
 * matching RemoteCertificateValidationPolicy, and a validator is built from it with the shared
 * RemoteCertificateValidationSettings instance. That validator's callback then replaces
 * ServicePointManager.ServerCertificateValidationCallback.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Security.Validation;

namespace ValteMex.Administration.Common.Utils
{
    public static class ServerCertificateUtils
    {
        public static void SetValidationPolicy(ValidationPolicy validationPolicy)
        {
            var certificateValidator = CreateRemoteCertificateValidator(validationPolicy);
            // This replaces any earlier callback for the whole process, so the last call wins for
            // later connections that go through ServicePointManager.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = certificateValidator.Callback;
        }

        private static IRemoteCertificateValidator CreateRemoteCertificateValidator(ValidationPolicy validationPolicy)
        {
            var validationPolicyParam = ParseValidationPolicy(validationPolicy);
            var certificateValidatorFactory = new RemoteCertificateValidatorFactory(Orion.Core.Common.Validation.RemoteCertificateValidationSettings.Instance);

            return certificateValidatorFactory.CreateValidator(validationPolicyParam);
        }

        private static IRemoteCertificateValidationPolicy ParseValidationPolicy(ValidationPolicy validationPolicy)
        {
            switch (validationPolicy)
            {
                case ValidationPolicy.Base:
                    return RemoteCertificateValidationPolicy.Base;
                case ValidationPolicy.IgnoreAll:
                    return RemoteCertificateValidationPolicy.IgnoreAll;
                case ValidationPolicy.Full:
                    return RemoteCertificateValidationPolicy.Full;
                default:
                    // An unlisted value throws here, before the callback is replaced, so the
                    // previously installed check stays in place.
                    throw new ArgumentOutOfRangeException(nameof(validationPolicy), validationPolicy, null);
            }
        }

    }
}
