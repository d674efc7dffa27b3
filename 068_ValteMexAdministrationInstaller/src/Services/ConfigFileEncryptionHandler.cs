/*
 * Reads and writes password elements in the XML config file named by the options. A plain value
 * sits at the given XPath, and its encrypted copy sits in a sibling element whose name has
 * "_encrypted" appended; the data-protection helper encrypts that copy under the current user
 * scope. One lazily loaded document is shared by all methods, so each call sees the edits of
 * earlier calls. Set and Remove save the document after every change.
 */
namespace ValteMex.Administration.Installer.Services
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Xml;

    using ValteMex.Administration.Common.Options;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Utils.Xml;
    using ValteMex.Orion.Common.Helpers;

    public class ConfigFileEncryptionHandler : IConfigFileEncryptionHandler
    {
        private readonly Lazy<IXmlDocumentTool> xmlDocumentTool;
        private readonly IXPathTool xPathTool;
        private readonly IDataProtectionHelper dataProtectionHelper;

        public ConfigFileEncryptionHandler(
            IXmlDocumentToolFactory xmlDocumentToolFactory,
            IOptions options,
            IXPathTool xPathTool,
            IDataProtectionHelper dataProtectionHelper)
        {
            Require.NotNull(options, "options");
            Require.NotNull(xmlDocumentToolFactory, nameof(xmlDocumentToolFactory));
            Require.NotNull(xPathTool, nameof(xPathTool));
            Require.NotNull(dataProtectionHelper, nameof(dataProtectionHelper));

            this.xPathTool = xPathTool;
            this.dataProtectionHelper = dataProtectionHelper;

            // Building the handler does not touch options.ConfigFile; the factory runs once, on
            // the first call that reads Value.
            this.xmlDocumentTool = new Lazy<IXmlDocumentTool>(() => xmlDocumentToolFactory.Create(options.ConfigFile));
        }

        public string GetDecryptedPassword(string key)
        {
            // Returns the inner text stored at key exactly as it is; nothing is decrypted here.
            return this.xmlDocumentTool.Value.GetElementInnerText(key);
        }

        public string GetEncryptedPassword(string key)
        {
            // Reads the encrypted sibling: for key "/cfg/db/password" it reads
            // "/cfg/db/password_encrypted".
            return this.xmlDocumentTool.Value.GetElementInnerText(this.GetEncryptedXPath(key));
        }

        public void SetEncryptedPassword(string key, string value)
        {
            // Only the parent has to exist; the encrypted element is then either created or
            // updated under that parent.
            if (!this.xmlDocumentTool.Value.ParentExists(key))
            {
                throw new KeyNotFoundException("Parent XPath for " + key + " from credential command doesn't exists in ConfigFile.");
            }

            this.AddEncryptedPasswordsToConfigFile(key, value);
            this.xmlDocumentTool.Value.Save();
        }

        public void RemoveEncryptedPassword(string key)
        {
            this.xmlDocumentTool.Value.RemoveElement(key);
            this.xmlDocumentTool.Value.Save();
        }

        /// <summary>
        /// Adds the suffix; it is used both on full XPaths and on bare element names.
        /// </summary>
        private string GetEncryptedXPath(string xPath)
        {
            return xPath + "_encrypted";
        }

        /// <summary> Encrypts ConfigFile password in XmlNode.InnerText, create new one and re-add. </summary>
        private void AddEncryptedPasswordsToConfigFile(string xPathToElement, string passwordToEncrypt)
        {
            // The new element takes the child part of the XPath plus the suffix and goes under the
            // parent part, so it ends up beside the plain element.
            var childElementName = this.xPathTool.GetChild(xPathToElement);
            var newElement = this.xmlDocumentTool.Value.CreateElement(this.GetEncryptedXPath(childElementName));
            // DataProtectionScope.CurrentUser asks for encryption bound to the Windows user
            // account that runs this code.
            newElement.InnerText = this.dataProtectionHelper.Encrypt(passwordToEncrypt, DataProtectionScope.CurrentUser);
            var parentElementPath = this.xPathTool.GetParent(xPathToElement);

            this.xmlDocumentTool.Value.AddElementOrUpdateInnerText(parentElementPath, newElement);
        }
    }
}
