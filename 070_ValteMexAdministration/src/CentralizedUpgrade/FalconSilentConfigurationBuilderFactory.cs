/*
 * Creates a new silent-configuration builder on each Create call and hands every builder the same
 * three injected services. Each builder keeps appending to its own document, so a fresh builder
 * starts a fresh document for each configuration file.
 */
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Common.Helpers;
using SystemInterface.Xml;

namespace ValteMex.Administration.CentralizedUpgrade
{
    internal class FalconSilentConfigurationBuilderFactory : IFalconSilentConfigurationBuilderFactory
    {
        private readonly IXmlDocumentFactory xmlDocumentFactory;
        private readonly IDataProtectionHelper dataProtectionHelper;
        private readonly IInstallationSession installationSession;

        public FalconSilentConfigurationBuilderFactory(IXmlDocumentFactory xmlDocumentFactory,
                                                       IDataProtectionHelper dataProtectionHelper,
                                                       IInstallationSession installationSession)
        {
            Require.NotNull(xmlDocumentFactory, nameof(xmlDocumentFactory));
            Require.NotNull(dataProtectionHelper, nameof(dataProtectionHelper));
            Require.NotNull(installationSession, nameof(installationSession));
            this.xmlDocumentFactory = xmlDocumentFactory;
            this.dataProtectionHelper = dataProtectionHelper;
            this.installationSession = installationSession;
        }

        public IFalconSilentConfigurationBuilder Create()
        {
            // Nothing is cached: two calls return two independent builders, each starting from an
            // empty SilentConfig skeleton.
            return new FalconSilentConfigurationBuilder(xmlDocumentFactory, dataProtectionHelper, installationSession);
        }
    }
}
