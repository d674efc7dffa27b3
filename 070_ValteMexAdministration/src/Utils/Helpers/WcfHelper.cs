/*
 * Opens WCF service hosts for singleton service instances with certificate-based security. The
 * constructor reads two minimum timeouts from appSettings. The public OpenSecure overloads build a
 * net.tcp binding from a named configuration, raise its open, send and receive timeouts to at
 * least those minimums, and require transport security with client certificates. The private
 * OpenSecure adds the net.tcp endpoint when a binding exists, accepts only client certificates
 * identical to the locally installed one, sets the service certificate from the local machine
 * store, and opens the host.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Logging;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.Utils.Helpers
{
    public class WcfHelper : IWcfHelper
    {
        private readonly IWcfEndpointHelper wcfEndpointHelper;
        private readonly TimeSpan wcfMinimumOpenTimeout;
        private readonly TimeSpan wcfMinimumServiceTimeout;
        private const string DefaultNetTcpBindingConfig = "DefaultNetTcpBindingConfig";
        private static readonly Log log = new Log();

        public WcfHelper(IWcfEndpointHelper wcfEndpointHelper)
        {
            this.wcfEndpointHelper = wcfEndpointHelper;
            var minimumOpenTimeoutStr = global::System.Configuration.ConfigurationManager.AppSettings["WcfMinimumOpenTimeout"];

            // A value of at least 60 that parses as an integer is taken as seconds, e.g. "90"
            // gives 90 seconds; otherwise the value is tried as a TimeSpan string such as
            // "00:02:00" and accepted if it is at least 60 seconds; a missing key or unparsable
            // value gives one minute.
            if (int.TryParse(minimumOpenTimeoutStr, out var minimumOpenTimeout) && minimumOpenTimeout >= 60)
            {
                wcfMinimumOpenTimeout = TimeSpan.FromSeconds(minimumOpenTimeout);
            }
            else if (TimeSpan.TryParse(minimumOpenTimeoutStr, out var minimumOpenTimeoutValue)
                     && minimumOpenTimeoutValue >= TimeSpan.FromSeconds(60))
            {
                wcfMinimumOpenTimeout = minimumOpenTimeoutValue;
            }
            else
            {
                wcfMinimumOpenTimeout = TimeSpan.FromMinutes(1);
            }

            var minimumServiceTimeoutStr = global::System.Configuration.ConfigurationManager.AppSettings["WcfMinimumServiceTimeout"];

            // The same parsing rules as the open timeout, with a ten minute default.
            if (int.TryParse(minimumServiceTimeoutStr, out var minimumServiceTimeout) && minimumServiceTimeout >= 60)
            {
                wcfMinimumServiceTimeout = TimeSpan.FromSeconds(minimumServiceTimeout);
            }
            else if (TimeSpan.TryParse(minimumServiceTimeoutStr, out var minimumServiceTimeoutValue)
                     && minimumServiceTimeoutValue >= TimeSpan.FromSeconds(60))
            {
                wcfMinimumServiceTimeout = minimumServiceTimeoutValue;
            }
            else
            {
                wcfMinimumServiceTimeout = TimeSpan.FromMinutes(10);
            }
        }

        public ServiceHost OpenSecure<TService>(TService singletonInstance, string featureName, string netTcpBindingConfigName)
        {
            NetTcpBinding netTcpBinding = null;
            // With no configuration name the binding stays null, and the host is opened without a
            // net.tcp endpoint but still with the certificate settings.
            if (!string.IsNullOrWhiteSpace(netTcpBindingConfigName))
            {
                netTcpBinding = wcfEndpointHelper.CreateBaseBinding(netTcpBindingConfigName);
                // Max only raises values: a configured open timeout of 30 seconds becomes the one
                // minute default minimum, while 5 minutes is kept.
                netTcpBinding.OpenTimeout = Max(netTcpBinding.OpenTimeout, wcfMinimumOpenTimeout);
                netTcpBinding.SendTimeout = Max(netTcpBinding.SendTimeout, wcfMinimumServiceTimeout);
                // The receive timeout has a fixed ten minute floor rather than a configured one.
                netTcpBinding.ReceiveTimeout = Max(netTcpBinding.ReceiveTimeout, TimeSpan.FromMinutes(10));
                // The security mode and client credential type are overwritten whatever the named
                // configuration specifies.
                netTcpBinding.Security.Mode = SecurityMode.Transport;
                netTcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;
            }

            return OpenSecure(singletonInstance, featureName, netTcpBinding);
        }

        private static TimeSpan Max(TimeSpan left, TimeSpan right)
        {
            return left > right ? left : right;
        }

        public ServiceHost OpenSecure<TService>(TService singletonInstance, string featureName, bool openNetTcp)
        {
            // True selects the DefaultNetTcpBindingConfig configuration; false passes null, so no
            // endpoint is added.
            return OpenSecure(singletonInstance, featureName, openNetTcp ? DefaultNetTcpBindingConfig : null);
        }

        private ServiceHost OpenSecure<TService>(TService singletonInstance, string featureName, Binding binding)
        {
            var openedUrls = new List<string>();
            var serviceType = typeof(TService);

            var serviceHost = new ServiceHost(singletonInstance);
            if (binding != null)
            {
                // The address is built from this machine's name and the feature name, and is
                // recorded for the log line after Open.
                var netTcpServiceUri = wcfEndpointHelper.GetNetTcpEndointUri<TService>(Environment.MachineName, featureName);
                openedUrls.Add(netTcpServiceUri);
                serviceHost.AddServiceEndpoint(serviceType, binding, netTcpServiceUri);
            }

            // Config certificate
            serviceHost.Credentials.ClientCertificate.Authentication.RevocationMode = X509RevocationMode.Offline;
            // Custom mode sends every client certificate to the nested validator, which compares
            // it byte for byte with the installed certificate.
            serviceHost.Credentials.ClientCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
            serviceHost.Credentials.ClientCertificate.Authentication.CustomCertificateValidator = new OrionCertificateValidator();
            // The service certificate is found by subject name in the local machine personal
            // store; if none matches, SetCertificate throws and the host is never opened.
            serviceHost.Credentials.ServiceCertificate.SetCertificate(
                StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectName, "ValteMex-Orion");
            // Credentials are set before Open, because an opened host does not allow them to
            // change.
            serviceHost.Open();
            log.InfoFormat("WCF endpoint opened for {0} at:\n\t{1}", serviceType.FullName, string.Join("\n\t", openedUrls));

            return serviceHost;
        }

        private class OrionCertificateValidator : X509CertificateValidator
        {
            /// <summary>
            /// Lazy, so the installed certificate is looked up once on the first validation and
            /// reused for every later one; a lookup failure surfaces as an exception from Validate.
            /// </summary>
            private readonly Lazy<X509Certificate2> _orionCertificate2 = new Lazy<X509Certificate2>(GetCertificateFromSystem);

            public override void Validate(X509Certificate2 certificate)
            {
                // Accepts only a certificate byte-for-byte equal to the installed one; any other
                // certificate, even one with the same subject, is rejected with
                // SecurityTokenValidationException.
                if (certificate.RawData.SequenceEqual(_orionCertificate2.Value.RawData))
                {
                    return;
                }
                throw new SecurityTokenValidationException("Certificate is not matching installed valtemex certificate");
            }

            private static X509Certificate2 GetCertificateFromSystem()
            {
                // Looks up the same subject name the service certificate is set with, passing
                // OpenExistingOnly to the helper.
                return CryptoHelper.GetCertificate("CN=ValteMex-Orion", OpenFlags.OpenExistingOnly);
            }
        }
    }
}
