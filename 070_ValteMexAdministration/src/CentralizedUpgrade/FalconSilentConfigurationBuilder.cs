/*
 * Builds a silent-install XML document in memory and writes it to a file. The constructor creates
 * the declaration and the root SilentConfig, with an InstallerConfiguration child and a Host
 * element holding Info. Each Add method appends elements under one of these nodes, and Save writes
 * the whole document to the given path. Every Add call appends new elements, so calling one twice
 * produces duplicates. The document is never reset, so an instance serves one configuration file.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.Common.Helpers;
using SystemInterface.Xml;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ValteMex.Administration.CentralizedUpgrade
{
    internal class FalconSilentConfigurationBuilder : IFalconSilentConfigurationBuilder
    {
        private readonly IDataProtectionHelper dataProtectionHelper;
        private readonly IInstallationSession installationSession;
        private readonly IXmlDocument silentFalconConfig;
        private readonly XmlElement configurationNode;
        private readonly XmlElement infoNode;

        public FalconSilentConfigurationBuilder(IXmlDocumentFactory xmlDocumentFactory, IDataProtectionHelper dataProtectionHelper, IInstallationSession installationSession)
        {
            Require.NotNull(xmlDocumentFactory, nameof(xmlDocumentFactory));
            Require.NotNull(dataProtectionHelper, nameof(dataProtectionHelper));
            Require.NotNull(installationSession, nameof(installationSession));

            this.dataProtectionHelper = dataProtectionHelper;
            this.installationSession = installationSession;
            this.silentFalconConfig = xmlDocumentFactory.Create();
            var xmlDeclaration = silentFalconConfig.CreateXmlDeclaration("1.0", "UTF-8", null);
            silentFalconConfig.AppendChild(xmlDeclaration);
            var silentConfig = silentFalconConfig.CreateElement("SilentConfig");
            silentFalconConfig.AppendChild(silentConfig);

            this.configurationNode = silentFalconConfig.CreateElement("InstallerConfiguration");
            silentConfig.AppendChild(configurationNode);

            XmlElement hostNode = silentFalconConfig.CreateElement("Host");
            this.infoNode = silentFalconConfig.CreateElement("Info");
            hostNode.AppendChild(infoNode);
            // Host is appended after InstallerConfiguration, giving SilentConfig the child order
            // InstallerConfiguration, Host, and then Plugins if AddProductsEvalModeConfiguration
            // runs.
            silentFalconConfig.SelectSingleNode("/SilentConfig").AppendChild(hostNode);
        }

        public void AddSkipConfigurationWizardRun(bool value)
        {
            // bool.ToString writes True or False.
            CreateAndAppendElement(configurationNode, "SkipConfigurationWizardRun", value.ToString());
        }

        public void Save(string configFilePath)
        {
            silentFalconConfig.Save(configFilePath);
        }

        public void AddProducts(ProductModel[] products)
        {
            // Each product becomes Id:Version, joined by commas. For example, ids A and B with
            // versions printing as 1.0 and 2.1 give A:1.0,B:2.1. An empty array still writes the
            // element, with empty text.
            string productsString = string.Join(",", products.Select(prod => $"{prod.Id}:{prod.Version.ToString()}").ToArray());
            CreateAndAppendElement(configurationNode, "Products", productsString);
        }

        public void AddDatabaseReconfiguration()
        {
            // Database reconfiguration sets four flags under Info, all to True.
            CreateAndAppendElement(infoNode, "ReconfigureDatabase", "True");
            CreateAndAppendElement(infoNode, "ReconfigureWebsite", "True");
            CreateAndAppendElement(infoNode, "ReconfigureServices", "True");
            CreateAndAppendElement(infoNode, "ReconfigurePermissions", "True");
        }

        public void AddDatabaseCredentials(DatabaseCredentials databaseCredentials)
        {
            XmlElement database = CreateAndAppendElement(infoNode, "Database");
            CreateAndAppendElement(database, "User", databaseCredentials.Login);
            // The password passes through the helper's Encrypt with CurrentUser scope before it is
            // stored, under an element name that marks it as encrypted.
            CreateAndAppendElement(database, "UserPassword_encrypted", this.dataProtectionHelper.Encrypt(databaseCredentials.Password, DataProtectionScope.CurrentUser));

            // UseSQLSecurity is written only for Windows authentication, as False. With SQL
            // authentication the element is left out.
            if (databaseCredentials.IsWindowsAuth)
            {
                CreateAndAppendElement(database, "UseSQLSecurity", "False");
            }

            if (databaseCredentials.EncryptConnection)
            {
                CreateAndAppendElement(database, "EncryptConnection", "True");
                // TrustServerCertificate is written only together with EncryptConnection, as True
                // or False.
                CreateAndAppendElement(database, "TrustServerCertificate", databaseCredentials.TrustServerCertificate ? "True" : "False");
            }
        }

        public void AddProductsEvalModeConfiguration(ProductModel[] products, string[] features)
        {
            // Plugin entries are gathered as raw XML text and parsed in one step when assigned to
            // InnerXml.
            StringBuilder pluginNodeBodyBuilder = new StringBuilder();

            // NTA counts as fresh only when it is among the requested products and not among the
            // installed products.
            if (IsNtaBeingFreshInstall(products))
            {
                XmlElement netFlowConfigurationNode = CreateAndAppendElement(infoNode, "NetFlowConfiguration");
                XmlElement flowStorageConfigNode = CreateAndAppendElement(netFlowConfigurationNode, "FlowStorageConfig");
                CreateAndAppendElement(flowStorageConfigNode, "ForceSimpleEvalMode", "true");

                pluginNodeBodyBuilder.AppendLine("<Plugin Assembly=\"ValteMex.ConfigurationWizard.Plugin.NetFlow\" FactoryType=\"ValteMex.ConfigurationWizard.Plugin.NetFlow.SilentMode.NetFlowSilentConfigureFactory\" />");
            }

            if (IsOlmBeingFreshInstall(products, features))
            {
                var orionLogConfiguration = CreateAndAppendElement(infoNode, "OrionLogConfiguration");
                var storageConfig = CreateAndAppendElement(orionLogConfiguration, "StorageConfig");
                CreateAndAppendElement(storageConfig, "ForceSimpleEvalMode", "true");

                pluginNodeBodyBuilder.AppendLine("<Plugin Assembly=\"ValteMex.ConfigurationWizard.Plugin.LogMgmt\" FactoryType=\"ValteMex.ConfigurationWizard.Plugin.LogMgmt.SilentConfigureFactory\" />");
            }

            // The Plugins element is appended on every call, even when no plugin was added,
            // leaving it empty in that case.
            var pluginsNode = this.silentFalconConfig.CreateElement("Plugins");
            pluginsNode.InnerXml = pluginNodeBodyBuilder.ToString();
            silentFalconConfig.SelectSingleNode("/SilentConfig").AppendChild(pluginsNode);
        }

        public void AddFeaturesToInstall(string[] featuresToInstall)
        {
            // Features are joined with commas in the given order.
            string features = string.Join(",", featuresToInstall);
            CreateAndAppendElement(configurationNode, "AdditionalFeatures", features);
        }

        private XmlElement CreateAndAppendElement(XmlElement parent, string nodeName, string innerText = null)
        {
            var element = this.silentFalconConfig.CreateElement(nodeName);
            // A null text leaves the element empty for use as a container, while an empty string
            // is still assigned.
            if (innerText != null)
            {
                element.InnerText = innerText;
            }

            parent.AppendChild(element);
            return element;
        }

        private bool IsOlmBeingFreshInstall(ProductModel[] products, string[] features)
        {
            // OLM is fresh when no installed component has id OLM and it is requested either as
            // product OrionLogManager or as feature OLM, compared without case. If OLM is already
            // installed the result is false.
            if (!installationSession.InstalledComponents.Any(product => product.Id.EqualsIgnoreCase("OLM")))
            {
                return products.Any(product => product.Id.EqualsIgnoreCase("OrionLogManager")) ||
                       features.Contains("OLM", StringComparer.InvariantCultureIgnoreCase);
            }

            return false;
        }

        private bool IsNtaBeingFreshInstall(ProductModel[] products)
        {
            if (!installationSession.InstalledProducts.Any(x => x.Id.EqualsIgnoreCase("NTA")))
            {
                return products.Any(x => x.Id.EqualsIgnoreCase("NTA"));
            }

            return false;
        }
    }
}
