/*
 * Wraps the namespaced Blacklist element of a license store, which holds one "item" child per
 * blocked signature in its hashCode attribute. Lookups and additions work directly on the XML with
 * no cache. AddSignature checks IsSignatureFound first, so each signature appears only once. Find
 * picks the first Blacklist element in the document whose parent is not named "package",
 * EnsureBlackList creates one as the store's first child, and Export writes the element out.
 */
using System;
using System.Linq;
using System.Xml;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    public class LicenseContainerBlacklist
    {
        private static readonly Log _log = new Log();
        internal const string BlacklistUri = "http://valtemex.com/LICENSING/GEN3/";
        internal const string BlacklistNamespace = "extensions";
        internal const string BlacklistElementWithNamespace = BlacklistNamespace + ":Blacklist";
        internal const string BlacklistSerial = "MTIzNDU2Nzg5MDEyMzQ1Njc4OTAxMjM0NTY3ODkwMTIzNDU2Nzg5MDEyMzQ1Njc4";

        internal const string BlacklistItemElementName = "item";
        internal const string BlacklistItemSignatureAttributeName = "hashCode";
        private bool? _isValid;
        public bool IsValid
        {
            // The wrapper is valid exactly when it was given a non-null element, and this is
            // decided once.
            get { return _isValid ?? Init()._isValid.Value; }
        }

        private readonly XmlElement _xmlElement;

        public LicenseContainerBlacklist(XmlElement element)
        {
            _xmlElement = element;
        }

        private LicenseContainerBlacklist Init()
        {
            if (_isValid != null)
            {
                return this;
            }
            _isValid = false;
            if (_xmlElement == null)
            {
                return this;
            }

            _isValid = true;
            return this;
        }

        public bool IsSignatureFound(string signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException(nameof(signature));
            }
            if (!IsValid)
            {
                return false;
            }
            // An item counts only if it has no namespace and its hashCode matches exactly with
            // ordinal comparison. Other children are ignored.
            return _xmlElement.ChildNodes.OfType<XmlElement>().Any(x =>
                x.LocalName == BlacklistItemElementName
                && string.IsNullOrEmpty(x.NamespaceURI)
                && x.HasAttribute(BlacklistItemSignatureAttributeName)
                && x.GetAttribute(BlacklistItemSignatureAttributeName) == signature);
        }

        public bool AddSignature(string signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException(nameof(signature));
            }
            // Returns false for an invalid wrapper or an already listed signature, and the XML is
            // left unchanged in both cases.
            if (!IsValid || IsSignatureFound(signature))
            {
                return false;
            }
            // Created without a namespace, which matches the empty NamespaceURI that
            // IsSignatureFound requires.
            var element = _xmlElement.OwnerDocument.CreateElement(BlacklistItemElementName);
            element.SetAttribute(BlacklistItemSignatureAttributeName, signature);
            _xmlElement.AppendChild(element);
            return true;
        }

        internal static LicenseContainerBlacklist Find(XmlElement store)
        {
            var doc = store.OwnerDocument;
            var xnm = new XmlNamespaceManager(doc.NameTable);
            xnm.AddNamespace(BlacklistNamespace, BlacklistUri);
            const string xpath = @"//" + BlacklistElementWithNamespace;
            // The search covers the whole document, and Blacklist elements directly under a
            // "package" element are skipped.
            var result = 
                doc.SelectNodes(xpath, xnm).OfType<XmlElement>().FirstOrDefault(x => x.ParentNode.LocalName != "package");
            if (result == null)
            {
                return null;
            }
            return new LicenseContainerBlacklist(result);
        }

        internal static LicenseContainerBlacklist EnsureBlackList(XmlElement store)
        {
            var result = Find(store);
            if (result != null)
            {
                return result;
            }

            var doc = store.OwnerDocument;
            var snAttr = doc.CreateAttribute(LicenseContainer.SNAttributeName);
            snAttr.Value = BlacklistSerial;
            var element = doc.CreateElement(BlacklistElementWithNamespace, BlacklistUri);
            element.Attributes.Append(snAttr);
            // The new element carries the fixed SN value and is placed before every existing child
            // of store.
            store.InsertBefore(element, store.FirstChild);
            return new LicenseContainerBlacklist(element);
        }

        public bool Export(XmlWriter w)
        {
            if (!IsValid)
            {
                return false;
            }
            // WriteTo writes the element itself together with all its items.
            _xmlElement.WriteTo(w);
            return true;
        }
    }
}
