/*
 * Wraps one package element of an export, which carries an id attribute, an optional
 * comma-separated base64 key list, an optional numeric code, and the license entries moved into
 * it. IsValid is decided once by Init, which also assigns a fresh id when the element has none.
 * Every accessor returns null or empty, or does nothing, when the package is invalid. Absorb moves
 * entries out of a typed container into this element and into the cached Children list. Attach and
 * Detach move the whole element under or out of a LicenseContainerExports parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <inheritdoc cref="LicenseContainerExportPackage" />
    public class LicenseContainerExportPackage
    {
        /// <summary>
        /// Node name within the extension.
        /// </summary>
        public const string XmlNodeName = "package";

        /// <summary>
        /// Export identification attribute name.
        /// </summary>
        internal const string AttributeId = "exportId";
        /// <summary>
        /// Export keys attributes name.
        /// </summary>
        internal const string AttributeKeys = "keys";
        /// <summary>
        /// Export Code attribute name.
        /// </summary>
        private const string AttributeCode = "code";

        private static readonly Log _log = new Log();

        // ReSharper disable once InconsistentNaming
        private bool? _isValid;
        private XmlElement _xmlElement;
        /// <summary>
        /// Cache behind Children, filled on the first read and extended by Absorb; it is not
        /// rebuilt when the XML changes elsewhere.
        /// </summary>
        private List<LicenseContainerEntry> _exported;
        private Guid _id;
        /// <summary>
        /// Cache of the parsed code attribute, kept in step by the Code setter.
        /// </summary>
        private uint? _code;

        public bool IsValid => (_isValid ?? Init()._isValid).Value;
        public LicenseContainerExports Parent { get; private set; }
        /// <summary>
        /// _id is set only by Init, so Id goes through IsValid to make sure Init has run before _id
        /// is read.
        /// </summary>
        public Guid? Id => IsValid
            ? (Guid?)_id
            : null;

        public string Keys
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }

                var keys = _xmlElement.GetAttribute(AttributeKeys);
                // A missing attribute reads as an empty string, and an empty or whitespace value
                // is treated as no keys.
                return string.IsNullOrWhiteSpace(keys) ? null : keys;
            }

            private set
            {
                if (!IsValid)
                {
                    return;
                }

                // A null value removes the attribute rather than writing an empty one.
                if (value == null)
                {
                    if (_xmlElement.HasAttribute(AttributeKeys))
                    {
                        _xmlElement.RemoveAttribute(AttributeKeys);
                    }

                    return;
                }

                _xmlElement.SetAttribute(AttributeKeys, value);
            }
        }

        public HashSet<byte[]> KeysAsHashSet
        {
            get => TextToHashSet(Keys);

            set
            {
                // An empty or null set clears the attribute. Otherwise the keys are base64 encoded
                // and sorted as text, so equal key contents in any set order give the same
                // attribute string.
                if (value != null && value.Any())
                {
                    Keys = string.Join(",", value.Select(Convert.ToBase64String).OrderBy(x => x));
                    return;
                }

                Keys = null;
            }
        }

        public uint? Code
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }

                // After one successful parse the value is cached, so later edits to the attribute
                // made outside the setter are not seen.
                if (_code != null)
                {
                    return _code;
                }

                if (!uint.TryParse(_xmlElement.GetAttribute(AttributeCode), out var tryCode))
                {
                    return null;
                }

                _code = tryCode;

                return _code;
            }

            set
            {
                // A null value is ignored, so this setter cannot remove an existing code.
                if (!IsValid || !value.HasValue)
                {
                    return;
                }

                _xmlElement.SetAttribute(AttributeCode, value.Value.ToString(CultureInfo.InvariantCulture));
                _code = value;
            }
        }

        public IEnumerable<LicenseContainerEntry> Children
        {
            get
            {
                if (!IsValid)
                {
                    return Enumerable.Empty<LicenseContainerEntry>();
                }

                // Each child element is wrapped as an entry with no parent, and only valid entries
                // are kept.
                return _exported ?? (_exported = _xmlElement.ChildNodes
                           .OfType<XmlElement>()
                           .Select(x => new LicenseContainerEntry(null, x))
                           .Where(x => x.IsValid)
                           .ToList());
            }
        }

        public LicenseContainerExportPackage(LicenseContainerExports parent, XmlElement element)
        {
            _xmlElement = element;

            Parent = parent;
        }
        /// <summary>
        /// Writes the given id into the element, so Init later finds a non-empty attribute and
        /// parses it into _id instead of generating one.
        /// </summary>
        public LicenseContainerExportPackage(LicenseContainerExports parent, XmlElement element, Guid id)
        {
            _xmlElement = element;

            Parent = parent;

            _xmlElement.SetAttribute(AttributeId, id.ToString("N"));
        }

        private LicenseContainerExportPackage Init()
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

            if (_xmlElement.LocalName != XmlNodeName)
            {
                return this;
            }

            var idText = _xmlElement.GetAttribute(AttributeId);

            // A package without an id gets a new GUID written into its element, so the first read
            // of IsValid can change the XML.
            if (string.IsNullOrWhiteSpace(idText))
            {
                idText = Guid.NewGuid().ToString("N");

                _xmlElement.SetAttribute(AttributeId, idText);
            }

            // An id that is present but unparseable leaves the package invalid.
            if (!Guid.TryParse(idText, out _id))
            {
                return this;
            }

            _isValid = true;

            return this;
        }

        public bool Absorb(LicenseContainerTyped typed)
        {
            if (!IsValid || !typed.IsValid)
            {
                return false;
            }

            // The children are copied to an array before DetachForExport runs on each of them, and
            // entries for which it returns null are skipped.
            var children = typed.Children
                .ToArray()
                .Select(x => x.DetachForExport())
                .Where(x => x != null)
                .ToList();

            // A typed container left with no children after the moves is detached itself.
            if (!typed.Children.Any())
            {
                typed.Detach();
            }

            // ensure
            _ = Children;

            // Children was read just above to fill _exported, since Add on a null list would fail.
            // Each moved entry's element is appended to the XML and to the cache together.
            foreach (var child in children)
            {
                _xmlElement.AppendChild(child.XmlElement);
                _exported.Add(child);
            }

            return true;
        }
        /// <summary>
        /// Sets the parent and appends this package's element under node; no id or duplicate check
        /// happens here.
        /// </summary>
        public void Attach(LicenseContainerExports parent, XmlElement node)
        {
            Parent = parent;

            node.AppendChild(_xmlElement);
        }

        public void Detach()
        {
            if (!IsValid)
            {
                return;
            }

            // Removal from the XML goes through the parent. Afterwards the object is marked
            // invalid and drops its element, so every later call returns early.
            Parent?.DetachChild(this, _xmlElement);

            _isValid = false;
            _xmlElement = null;
            Parent = null;
        }

        /// <summary>
        /// Returns null for null text. Pieces that fail base64 decoding are skipped, so a partly
        /// damaged list still yields the readable keys.
        /// </summary>
        private HashSet<byte[]> TextToHashSet(string text)
        {
            if (text == null)
            {
                return null;
            }

            var result = new HashSet<byte[]>();

            foreach (var keySpec in text.Split(',').Select(x => x.Trim()))
            {
                try
                {
                    result.Add(Convert.FromBase64String(keySpec));
                }
                catch (Exception)
                {
                    // not critical
                }
            }

            return result;
        }
    }
}
