/*
 * Wraps one XML element of a license store whose local name encodes two hashes as
 * "n<nameHash>-<versionHash>", and exposes its serial number, force-added flag and typed child
 * buckets. Parsing is lazy: the getters go through Init, which runs once and fixes IsValid. Most
 * members return null, false or an empty set when the element name does not parse. Children are
 * read once into _buckets, and after that only Ensure and DetachChild keep the cache in step with
 * the XML. The second constructor builds an element-less instance that carries only the two
 * hashes, and Locator uses it to produce match predicates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    public class LicenseContainer
    {
        private static readonly Log _log = new Log();
        private const string ContainerNamePrefix = "n";
        public LicenseContainerRoot Parent { get; private set; }
        /// <summary>
        /// Null until Init runs. It becomes true only when the local name has the prefix and a
        /// separator. The hash-only constructor sets it to false, so Init never parses for that
        /// instance.
        /// </summary>
        private bool? _isValid;
        public bool IsValid
        {
            get { return _isValid ?? Init()._isValid.Value; }
        }

        private int? _nameHash;
        public int? NameHash
        {
            get { return Init()._nameHash; }
        }
        private int? _licenseVersionHash;
        public int? LicenseVersionHash
        {
            get { return Init()._licenseVersionHash; }
        }

        public string ComputedNodeName
        {
            get
            {
                Init();
                // For an instance built with the hash-only constructor, the hashes come from that
                // constructor. For example, name hash 123 and version hash 45 give "n123-45".
                return _nameHash != null && _licenseVersionHash != null
                    ? $"{ContainerNamePrefix}{_nameHash}-{_licenseVersionHash}"
                    : null;
            }
        }

        private const string ForceAddedName = "forced";
        internal const string SNAttributeName = "SN";
        private bool? _forceAdded;
        public string SerialNumber
        {
            get { return IsValid ? _xmlElement?.GetAttribute(SNAttributeName) : null; }
            set {
                if (!IsValid)
                {
                    return;
                }

                _xmlElement?.SetAttribute(SNAttributeName, value);
                // Drops the cached bytes so that SerialNumberAsBytes decodes the new Base64 text
                // on its next read.
                _serialNumber = null;
            }
        }

        private byte[] _serialNumber;
        public byte[] SerialNumberAsBytes
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                if (_serialNumber != null)
                {
                    return _serialNumber;
                }

                // The result is cached only on success. A failed decode logs the error and returns
                // null, and the decode is tried again on every later read.
                try
                {
                    return _serialNumber = Convert.FromBase64String(SerialNumber);
                }
                catch (Exception ex)
                {
                    _log.Error(@"Error converting serial number for " + ComputedNodeName, ex);
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // Order matters here. The SerialNumber setter clears _serialNumber, so the cache
                // is filled after that call.
                SerialNumber = Convert.ToBase64String(value);
                _serialNumber = value;
            }
        }

        public byte[] HardwareKey
        {
            get
            {
                // Passes null to NodeLock.GetKey when the container is invalid or its serial is
                // missing or unreadable.
                return NodeLock.GetKey(SerialNumberAsBytes);
            }
        }

        public bool ForceAdded
        {
            get {
                if (!IsValid)
                {
                    return false;
                }
                if (_forceAdded.HasValue) { return _forceAdded.Value; }

                var attributeValue = _xmlElement?.GetAttribute(ForceAddedName);
                bool parsedValue;
                // A missing or unparseable attribute counts as false. The result is cached until
                // the setter replaces it.
                _forceAdded = bool.TryParse(attributeValue, out parsedValue) && parsedValue;
                return _forceAdded.Value;
            }
            set {
                if (!IsValid)
                {
                    return;
                }

                // bool.ToString writes "True" or "False", which bool.TryParse reads back without
                // regard to case.
                _xmlElement?.SetAttribute(ForceAddedName, value.ToString());
                _forceAdded = value;
            }
        }

        private readonly XmlElement _xmlElement;
        private List<LicenseContainerTyped> _buckets;
        [NotNull]
        public IEnumerable<LicenseContainerTyped> Children
        {
            get
            {
                if (!IsValid)
                {
                    return Enumerable.Empty<LicenseContainerTyped>();
                }
                // Built once from the direct child elements, keeping only buckets that report
                // valid. Later reads reuse this list.
                return _buckets ?? (_buckets = _xmlElement.ChildNodes
                           .OfType<XmlElement>().Select(x => new LicenseContainerTyped(this, x))
                           .Where(x => x.IsValid)
                           .ToList());
            }
        }

        public LicenseContainer(LicenseContainerRoot parent, XmlElement element)
        {
            _xmlElement = element;
            Parent = parent;
        }

        public LicenseContainer(string appName, int licenseVersion)
        {
            var suspectedLicenseVersion = licenseVersion.ToString(CultureInfo.InvariantCulture);
            appName = appName ?? string.Empty;
            // For this app name, in any case, at version 10, the text hashed is "10.0" instead of
            // "10".
            if (appName.Equals("ipmonitor", StringComparison.OrdinalIgnoreCase) && licenseVersion == 10)
            {
                suspectedLicenseVersion = "10.0";
            }

            _nameHash = Utility.GetHashCode(appName);
            _licenseVersionHash = Utility.GetHashCode(suspectedLicenseVersion);
            // Marking the instance invalid stops Init from parsing, so the hashes set above are
            // kept. Such an instance has no element.
            _isValid = false;
        }

        private LicenseContainer Init()
        {
            if (_isValid != null)
            {
                return this;
            }
            _isValid = false;
            const string prefix = ContainerNamePrefix;
            const char separator = '-';
            string localName = _xmlElement?.LocalName;
            int indexOf;
            // The name must be non-null, start with the prefix and contain the separator.
            // Otherwise the container stays invalid with no hashes.
            if (localName == null
                || !localName.StartsWith(prefix)
                || (indexOf = localName.IndexOf(separator)) < 0
                || indexOf == localName.Length)
            {
                return this;
            }
            // For example, "n123-45" has indexOf 4, so Substring(1, 3) gives "123" and the
            // remainder gives "45". A part that is not an integer yields a null hash but still
            // leaves IsValid true; "n123-" is one such case.
            var part = localName.Substring(prefix.Length, indexOf - 1);
            int p;
            _nameHash = Int32.TryParse(part, out p) ? p : (int?)null;
            part = localName.Substring(indexOf + 1);
            _licenseVersionHash = Int32.TryParse(part, out p) ? p : (int?) null;

            _isValid = true;
            return this;
        }

        public LicenseContainerTyped Ensure(LicenseType type)
        {
            if (!IsValid)
            {
                return null;
            }

            // Returns the existing bucket of this type so that Ensure never adds a duplicate.
            var existing = this.Children.FirstOrDefault(x => x.LicenseType == type);
            if (existing != null)
            {
                return existing;
            }

            var document = _xmlElement.OwnerDocument;
            Debug.Assert(document != null);
            var newElement = document.CreateElement(type.ToString());
            _xmlElement.AppendChild(newElement);
            
            // Children was read above while IsValid held, so _buckets exists. Adding the new
            // bucket to it keeps the cache in step with the new XML child.
            existing = new LicenseContainerTyped(this, newElement) { LastAccess = DateTime.Now.AllowTests() };
            _buckets.Add(existing);
            return existing;
        }

        public LicenseContainerTyped Find(LicenseType type)
        {
            if (!IsValid)
            {
                return null;
            }

            return this.Children.FirstOrDefault(x => x.LicenseType == type);
        }

        /// <summary>
        /// Blank appName matches every container. A null version matches on name hash only;
        /// otherwise both hashes must match. A non-null hardware key also requires HardwareKey to
        /// be equal byte by byte, and a null HardwareKey is compared as empty.
        /// </summary>
        public static Func<LicenseContainer, bool> Locator(string appName, int? licenseVerson, byte[] harewareKey = null)
        {
            var qq = new LicenseContainer(appName, licenseVerson.GetValueOrDefault());
            Func<LicenseContainer, bool> appNameOnlyMatch = x => true;
            Func<LicenseContainer, bool> appNameMatch = x => x.NameHash == qq.NameHash;
            Func<LicenseContainer, bool> exactMatch = x => x.NameHash == qq.NameHash && x.LicenseVersionHash == qq.LicenseVersionHash;

            var ret  = string.IsNullOrWhiteSpace(appName) ? appNameOnlyMatch : licenseVerson != null ? exactMatch : appNameMatch;
            if (harewareKey != null)
            {
                return x => ret(x) && harewareKey.SequenceEqual(x.HardwareKey ?? Enumerable.Empty<byte>());
            }

            return ret;
        }

        public bool DowngradeToLegacy()
        {
            if (!IsValid)
            {
                return false;
            }
            // Uses Sum rather than Any so that every child's DowngradeToLegacy runs. The result is
            // true when at least one child reports a change.
            return this.Children.Sum(x => x.DowngradeToLegacy(this) ? 1 : 0) > 0;
        }

        public void DetachChild(LicenseContainerTyped child, XmlElement node)
        {
            if (child == null)
            {
                return;
            }
            // The XML node is removed only when the child was in the cached list. If Children was
            // never read, _buckets is null and nothing changes.
            if (_buckets?.Remove(child) == true)
            {
                _xmlElement.RemoveChild(node);
            }
        }
    }
}
