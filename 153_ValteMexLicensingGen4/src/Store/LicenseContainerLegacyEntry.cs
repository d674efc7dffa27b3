/*
 * Represents a license entry stored as a CDATA section rather than an element, with the family id
 * fixed at 0 and the install date taken from the parent container's LastAccess. Data replaces the
 * CDATA node as a whole. DataAsBytes converts between that text and bytes through base64. Init
 * accepts only CDATA nodes.
 */
using System;
using System.Xml;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    internal class LicenseContainerLegacyEntry : LicenseContainerEntry
    {
        // ReSharper disable once InconsistentNaming
        private static readonly Log _log = new Log();

        public override uint? FamilyId => 0;

        public LicenseContainerLegacyEntry(LicenseContainerTyped parent, XmlNode cdata)
            : base(parent, cdata)
        {
        }

        public override string Data
        {
            get => _xmlNode?.Value;

            set
            {
                if (!IsValid)
                {
                    return;
                }

                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                var document = _xmlNode.OwnerDocument;

                var oldNode = _xmlNode;
                // The new section is inserted before the old one is removed, so the entry keeps
                // its position among its siblings, and _xmlNode is switched to the new node before
                // the old one goes.
                var newNode = document.CreateCDataSection(value);
                var parentNode = _xmlNode.ParentNode;

                parentNode.InsertBefore(newNode, oldNode);

                _xmlNode = newNode;

                parentNode.RemoveChild(oldNode);
            }
        }

        public override DateTime? InstallDate
        {
            // With no parent, the date reads as null and writes are dropped.
            get => Parent?.LastAccess;
            set
            {
                if (Parent != null)
                {
                    Parent.LastAccess = value;
                }
            }
        }

        public override byte[] DataAsBytes
        {
            get
            {
                var data = Data;

                // Empty or whitespace text reads as null; text that is not valid base64 is logged
                // and also reads as null.
                if (string.IsNullOrWhiteSpace(data))
                {
                    return null;
                }

                try
                {
                    return Convert.FromBase64String(data);
                }
                catch (Exception e)
                {
                    _log.Error("unable to parse license data", e);
                    return null;
                }
            }
            set
            {
                // Null is rejected here even for an invalid entry, before the Data setter applies
                // its own validity check.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                Data = Convert.ToBase64String(value);
            }
        }

        protected override LicenseContainerEntry Init()
        {
            if (_isValid != null)
            {
                return this;
            }

            _isValid = false;

            if (_xmlNode == null || _xmlNode.NodeType != XmlNodeType.CDATA)
            {
                return this;
            }

            _isValid = true;

            return this;
        }

        /// <summary>
        /// After removal, the node reference is dropped and the entry is marked invalid, so later
        /// setters return early and Data reads as null.
        /// </summary>
        public override void Detach()
        {
            if (!IsValid)
            {
                return;
            }

            ((XmlElement)_xmlNode.ParentNode).RemoveChild(_xmlNode);

            _xmlNode = null;
            _isValid = false;
        }
    }
}
