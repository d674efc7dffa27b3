/*
 * Manages the single export element in a license store document: locating or creating it, and
 * creating, finding, attaching and detaching its package children and its codes child.
 * Find(parent, store) searches the whole owner document with a namespaced XPath, and EnsureExport
 * falls back to inserting a new element as the store's first child. Validity only requires the
 * element to exist. Package and codes wrappers are built fresh on each call, so two calls return
 * separate objects over the same nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ValteMex.Logging;

// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Gen4.Store
{
    /// <inheritdoc cref="LicenseContainerExports" />
    public class LicenseContainerExports
    {
        /// <summary />
        internal const string Uri = @"http://valtemex.com/LICENSING/GEN4/";
        /// <summary />
        internal const string UriNamespace = @"extensions4";
        /// <summary>
        /// Gets the element qualified name.
        /// </summary>
        internal const string FullElementName = UriNamespace + ":Export";

        /// <summary>
        /// Written as the SN attribute of each export element that EnsureExport creates.
        /// </summary>
        internal const string StaticSerial = @"MTIzNDU2Nzg5MDEyMzQ1Njc4OTAxMjM0NTY3ODkwMTIzNDU2Nzg5MDEyMzQ1Njc5";
        private static readonly Log _log = new Log();

        private bool? _isValid;
        private readonly XmlElement _xmlElement;

        public bool IsValid => (_isValid ?? Init()._isValid).Value;
        /// <summary>
        /// Every child element, including the codes element, is wrapped as a package without
        /// filtering; callers must check IsValid, which Init sets false for elements not named
        /// package.
        /// </summary>
        public IEnumerable<LicenseContainerExportPackage> Children => _xmlElement.ChildNodes
            .OfType<XmlElement>()
            .Select(x => new LicenseContainerExportPackage(this, x))
            .ToArray();

        public LicenseContainerRoot Parent { get; private set; }

        public LicenseContainerExports(LicenseContainerRoot parent, XmlElement element)
        {
            _xmlElement = element;

            Parent = parent;
        }
        private LicenseContainerExports Init()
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

        /// <summary>
        /// Returns null when store or its document is missing, or when no export element exists.
        /// The // selector matches anywhere in the document, not only under store, and the first
        /// match wins.
        /// </summary>
        internal static LicenseContainerExports Find(LicenseContainerRoot parent, XmlElement store)
        {
            var document = store?.OwnerDocument;

            if (document == null)
            {
                return null;
            }

            // The prefix has to be registered on a namespace manager for the prefixed XPath to
            // resolve.
            var manager = new XmlNamespaceManager(document.NameTable);

            manager.AddNamespace(UriNamespace, Uri);

            const string elementSelector = "//" + FullElementName;

            return document.SelectSingleNode(elementSelector, manager) is XmlElement xmlElement
                ? new LicenseContainerExports(parent, xmlElement)
                : null;
        }
        public LicenseContainerExportPackage Find(Guid id)
        {
            if (!IsValid)
            {
                return null;
            }

            // Only valid packages are compared, and reading IsValid gives any id-less package a
            // new id as a side effect.
            var package = _xmlElement.ChildNodes
                .OfType<XmlElement>()
                .Select(x => new LicenseContainerExportPackage(this, x))
                .FirstOrDefault(x => x.IsValid && x.Id == id);

            return package;
        }

        /// <summary>
        /// When no export is found, store must be non-null, because its OwnerDocument is used to
        /// build the new element.
        /// </summary>
        internal static LicenseContainerExports EnsureExport(LicenseContainerRoot parent, XmlElement store)
        {
            var result = Find(parent, store);

            if (result != null)
            {
                return result;
            }

            var document = store.OwnerDocument;
            var attribute = document.CreateAttribute("SN");

            attribute.Value = StaticSerial;

            // The element is created with the namespace URI so that a later Find using the
            // registered prefix matches it. On an empty store, InsertBefore with a null reference
            // node appends instead.
            var element = document.CreateElement(FullElementName, Uri);

            element.Attributes.Append(attribute);

            store.InsertBefore(element, store.FirstChild);

            return new LicenseContainerExports(parent, element);
        }
        public LicenseContainerExportCodes EnsureCodes()
        {
            if (!IsValid)
            {
                return null;
            }

            // The selector has no prefix, so it matches a codes child in no namespace, the same
            // kind of element created below when none exists.
            var element = _xmlElement
                .SelectSingleNode(LicenseContainerExportCodes.XmlNodeName) as XmlElement;

            if (element == null)
            {
                element = _xmlElement.OwnerDocument.CreateElement(LicenseContainerExportCodes.XmlNodeName);

                _xmlElement.AppendChild(element);
            }

            var result = new LicenseContainerExportCodes(this, element);

            return result;
        }

        /// <summary>
        /// Unlike EnsureCodes, this does not create the codes element when it is missing.
        /// </summary>
        public void CleanupExportCodes(TimeSpan span)
        {
            if (!IsValid)
            {
                return;
            }

            var element = _xmlElement.SelectSingleNode(LicenseContainerExportCodes.XmlNodeName) as XmlElement;

            if (element == null)
            {
                return;
            }

            new LicenseContainerExportCodes(this, element).Cleanup(span);
        }

        public LicenseContainerExportPackage Add()
        {
            if (!IsValid)
            {
                return null;
            }

            // The element is appended before the wrapper is built, so the id written by the
            // constructor lands on a node that is already attached.
            var exportPackageElement = _xmlElement.OwnerDocument.CreateElement(LicenseContainerExportPackage.XmlNodeName);

            _xmlElement.AppendChild(exportPackageElement);

            return new LicenseContainerExportPackage(this, exportPackageElement, Guid.NewGuid());
        }

        public bool Attach(LicenseContainerExportPackage package)
        {
            // Rejects invalid packages and packages whose id already exists under this export,
            // which keeps ids unique among attached packages.
            if (!IsValid || !(package.Id is Guid gid) || Find(gid) != null)
            {
                return false;
            }

            package.Attach(this, _xmlElement);

            return true;
        }

        public void DetachChild(LicenseContainerExportPackage package, XmlElement node)
        {
            if (!IsValid || package == null)
            {
                return;
            }

            // node must be a direct child of this export element for RemoveChild to succeed;
            // package is checked only for null.
            _xmlElement.RemoveChild(node);
        }

    }
}
