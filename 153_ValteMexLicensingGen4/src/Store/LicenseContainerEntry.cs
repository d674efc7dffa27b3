/*
 * Wraps one license entry node under a LicenseContainerTyped. An element name of the form
 * "FamilyID-<number>" makes the entry valid and supplies FamilyId. The element's text holds Base64
 * license data, and its attributes carry the install date, an exported serial and a flag.
 * Validated details are fetched from the object three Parent levels up and may be cached on the
 * entry. Detach removes the node from its bucket and disables the entry. DetachForExport first
 * records the container's serial on the node, then keeps the node so that Export can still write
 * it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    public class LicenseContainerEntry
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Null until Init runs. Init and IsValid are virtual, so a derived type can replace the
        /// validation.
        /// </summary>
        protected bool? _isValid;
        protected XmlNode _xmlNode;
        public XmlElement XmlElement
        {
            get { return _xmlNode as XmlElement; }
        }

        public LicenseContainerTyped Parent { get; private set; }

        public virtual bool IsValid
        {
            get { return _isValid ?? Init()._isValid.Value; }
        }

        public bool IsObfuscated
        {
            get
            {
                // Only the presence of the attribute matters; its value is ignored.
                return IsValid && XmlElement != null && XmlElement.HasAttribute("obfuscated");
            }
            set {
                if (!IsValid || XmlElement == null)
                {
                    return;
                }

                // Returns early when nothing changes, so the element is not rewritten needlessly.
                if (IsObfuscated == value)
                {
                    return;
                }

                if (value)
                {
                    XmlElement.SetAttribute("obfuscated", "true");
                    return;
                }

                XmlElement.RemoveAttribute("obfuscated");
            }
        }

        public byte[] ExportedSerialNumber
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                var hwKeyString = XmlElement.GetAttribute("snexport");
                if (string.IsNullOrEmpty(hwKeyString))
                {
                    return null;
                }
                try
                {
                    return Convert.FromBase64String(hwKeyString);
                }
                catch (Exception ex)
                {
                    _log.Error(@"unable to parse license data", ex);
                    return null;
                }
            }
            set {
                if (!IsValid)
                {
                    return;
                }

                if (value == null)
                {
                    if (XmlElement.HasAttribute("snexport"))
                    {
                        XmlElement.RemoveAttribute("snexport");
                    }
                    return;
                }

                // The bytes are stored as Base64 text, and the getter decodes them back.
                XmlElement.SetAttribute("snexport", Convert.ToBase64String(value));
            }
        }

        internal const string FamilyIdPrefix = "FamilyID-";
        /// <summary>
        /// Set only by Init, so it stays null until IsValid or another member that calls Init has
        /// been read.
        /// </summary>
        public virtual uint? FamilyId { get; private set; }

        public virtual string Data
        {
            // Reads the first child node's value without checking IsValid. After the setter runs,
            // this child is the single CDATA section holding all of the text.
            get { return XmlElement?.FirstChild.Value; }
            set
            {
                if (!IsValid)
                {
                    return;
                }

                var element = XmlElement;
                Debug.Assert(element != null);
                var doc = element.OwnerDocument;
                Debug.Assert(doc != null);
                // Removes every existing child so that the new CDATA section becomes the first and
                // only child, which is what the getter reads.
                while (element.FirstChild != null)
                {
                    element.RemoveChild(element.FirstChild);
                }
                element.AppendChild(doc.CreateCDataSection(value));
            }
        }

        public virtual byte[] DataAsBytes
        {
            get
            {
                var data = Data;
                // Blank data gives null, and text that is not valid Base64 logs an error and also
                // gives null.
                if (string.IsNullOrWhiteSpace(data))
                {
                    return null;
                }

                try
                {
                    return Convert.FromBase64String(data);
                }
                catch (Exception ex)
                {
                    _log.Error(@"unable to parse license data", ex);
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                Data = Convert.ToBase64String(value);
            }
        }

        public virtual DateTime? InstallDate
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                var asString = XmlElement?.GetAttribute("installDateAttribute");
                DateTime parsed;
                // Parsed with the invariant culture, and a value without an offset is taken as
                // local time. A missing or unparseable attribute gives null.
                return string.IsNullOrEmpty(asString) || !DateTime.TryParse(asString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out parsed) ? (DateTime?)null : parsed;
            }
            set
            {
                if (value == null)
                {
                    // The null check runs before the validity check, so passing null throws even
                    // on an invalid entry.
                    throw new ArgumentNullException(nameof(value));
                }
                if (!IsValid)
                {
                    return;
                }
                XmlElement?.SetAttribute("installDateAttribute", value.Value.ToInvariantDateTime());
            }
        }

        private ValidatedLicenseData _details;
        public ValidatedLicenseData Details(bool pin)
        {
            var result = _details;
            // Walks up three levels: the typed bucket, then its container, then that container's
            // parent, which supplies the data.
            var term = Parent?.Parent?.Parent;
            if (result == null)
            {
                result = term?.GetData(this);
                if (pin)
                {
                    _details = result;
                }
            }

            return result;
        }

        public LicenseContainerEntry(LicenseContainerTyped parent, XmlNode element)
        {
            _xmlNode = element;
            Parent = parent;
        }
        
        protected virtual LicenseContainerEntry Init()
        {
            if (_isValid != null)
            {
                return this;
            }
            _isValid = false;

            // For example, "FamilyID-42" gives FamilyId 42, and "familyid-42" is also accepted
            // because the prefix check ignores case. "FamilyID--1" and "FamilyID-x" stay invalid.
            if (XmlElement == null 
                || !XmlElement.LocalName.StartsWith(FamilyIdPrefix, StringComparison.OrdinalIgnoreCase)
                || !uint.TryParse(XmlElement.LocalName.Substring(FamilyIdPrefix.Length), out var id))
            {
                return this;
            }
            FamilyId = id;

            _isValid = true;
            return this;
        }

        public virtual void Detach()
        {
            // DetachChild removes the XML node only if this entry is in the bucket's cached list.
            Parent?.DetachChild(this, _xmlNode);
            Parent = null;
            _xmlNode = null;
            _isValid = false;
        }

        public virtual LicenseContainerEntry DetachForExport()
        {
            if (!IsValid)
            {
                return null;
            }

            // The serial comes from the owning container, Parent.Parent. A missing or undecodable
            // serial stops the export.
            var serial = Parent.Parent?.SerialNumberAsBytes;
            if (serial == null)
            {
                return null;
            }
            // Recorded before detaching, while IsValid still holds and the node is still attached.
            ExportedSerialNumber = serial;

            Parent.DetachChild(this, _xmlNode);
            // Unlike Detach, this keeps _xmlNode and _isValid, so Export can still write the node.
            Parent = null;

            return this;
        }

        public bool Export(XmlWriter w)
        {
            if (!IsValid)
            {
                return false;
            }
            _xmlNode.WriteTo(w);
            return true;
        }
    }
}
