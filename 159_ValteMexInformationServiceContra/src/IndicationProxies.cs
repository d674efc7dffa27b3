using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using ValteMex.InformationService.Contract2.PubSub;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Client of the information service's indication publisher at the given address (the binding
    /// follows the address's scheme), optionally presenting a client certificate.
    /// </summary>
    public class IndicationPublisherProxy : SwisProxyBase<IIndicationPublisherChannel>, IIndicationPublisher
    {
        public IndicationPublisherProxy(Uri address) : base(address)
        {
        }

        public IndicationPublisherProxy(Uri address, X509Certificate2 certificate)
            : base(address, CreateBinding(address), new ClientCertificate(certificate))
        {
        }

        public void Publish(IList<Indication> indications)
        {
            if (InfoService == null)
                Open();
            InfoService.Publish(indications);
        }
    }

    /// <summary>
    /// Client of the information service's indication reporter.
    /// </summary>
    public class IndicationReporterProxy : SwisProxyBase<IIndicationReporterChannel>, IIndicationReporter
    {
        public IndicationReporterProxy(Uri address) : base(address)
        {
        }

        private IndicationReporterProxy(Uri address, X509Certificate2 certificate)
            : base(address, CreateBinding(address), new ClientCertificate(certificate))
        {
        }

        public static IndicationReporterProxy CreateForCertificate(Uri address, X509Certificate2 certificate)
        {
            return new IndicationReporterProxy(address, certificate);
        }

        public void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
        {
            if (InfoService == null)
                Open();
            InfoService.ReportIndication(indicationType, indicationProperties, sourceInstanceProperties);
        }
    }

    internal sealed class ClientCertificate : ServiceCredentials
    {
        private readonly X509Certificate2 certificate;

        public ClientCertificate(X509Certificate2 certificate)
        {
            this.certificate = certificate;
        }

        public override void ApplyTo(ChannelFactory channelFactory)
        {
            channelFactory.Credentials.ClientCertificate.Certificate = certificate;
        }
    }
}
