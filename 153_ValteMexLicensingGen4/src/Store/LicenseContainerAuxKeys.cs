using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    public class LicenseContainerAuxKeys
    {

        internal const string Uri = "http://valtemex.com/LICENSING/GEN4/";
        internal const string UriNamespace = "extensions4";
        internal const string FullElementName = UriNamespace + ":AuxKeys";
        internal const string StaticSerial =
            "MTIzNDU2Nzg5MDEyMzQ1Njc4OTAxMjM0NTY3ODkwMTIzNDU2Nzg5MDEyMzQ1Njq5";
        
        private bool? _isValid;
        private readonly XmlElement _xmlElement;

        public bool IsValid
        {
            // Computed once: the wrapper is valid exactly when it was given a non-null element.
            get { return _isValid ?? Init()._isValid.Value; }
        }

        private List<byte[]> _keys;
        public List<byte[]> Keys
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                // The cache holds whatever the last successful parse or the setter produced.
                if (_keys != null) { return _keys; }

                var keysString = _xmlElement.GetAttribute("keys");
                if (string.IsNullOrEmpty(keysString))
                {
                    _keys = new List<byte[]>();
                    return _keys;
                }

                try
                {
                    var result = new List<byte[]>();
                    var key = Parent.ExportObfuscateBytes();
                    // Blank chunks are skipped, so "a, ,b" yields two keys. One bad chunk fails
                    // the whole parse.
                    foreach (var chunk in keysString.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
                    {
                        var bytes = Convert.FromBase64String(chunk);
                        // The call transforms the decoded array in place before it is added to the
                        // list.
                        Export.ObfuscateBytes(bytes, 0, bytes.Length, key);
                        result.Add(bytes);
                    }
                    _keys = result;
                    return _keys;
                }
                catch (Exception ex)
                {
                    // Returns null and caches nothing, so the next read parses the attribute
                    // again.
                    _log.Error(@"unable to parse aux ley data", ex);
                    return null;
                }
            }
            set
            {
                if (!IsValid)
                {
                    return;
                }

                // An empty or null list removes the attribute. The next read then finds no
                // attribute and returns a new empty list.
                if (value == null || !value.Any())
                {
                    if (_xmlElement.HasAttribute("keys"))
                    {
                        _xmlElement.RemoveAttribute("keys");
                    }
                    _keys = null;
                    return;
                }

                var key = Parent.ExportObfuscateBytes();

                _keys = new List<byte[]>();
                var safeKeys = new List<byte[]>();
                foreach (var keyPart in value)
                {
                    // The cache keeps the caller's arrays. Only the copies are transformed, so the
                    // caller's data is left unchanged.
                    _keys.Add(keyPart);
                    var safeX = new byte[keyPart.Length];
                    Array.Copy(keyPart, safeX, keyPart.Length);
                    Export.ObfuscateBytes(safeX, 0, safeX.Length, key);
                    safeKeys.Add(safeX);
                }

                var newString = string.Join(",", safeKeys.Select(Convert.ToBase64String));
                _xmlElement.SetAttribute("keys", newString);
            }
        }

        public LicenseContainerRoot Parent { get; private set; }

        private static readonly Log _log = new Log();

        public LicenseContainerAuxKeys(LicenseContainerRoot parent, XmlElement element)
        {
            _xmlElement = element;
            Parent = parent;
        }

        private LicenseContainerAuxKeys Init()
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

        internal static LicenseContainerAuxKeys Find(LicenseContainerRoot parent, XmlElement store)
        {
            var doc = store.OwnerDocument;
            var xnm = new XmlNamespaceManager(doc.NameTable);
            xnm.AddNamespace(UriNamespace, Uri);
            // The "//" search covers the whole owner document, not only the part under store, and
            // the first match wins.
            const string xpath = @"//" + FullElementName;
            var result = doc.SelectSingleNode(xpath, xnm) as XmlElement;
            if (result == null)
            {
                return null;
            }
            return new LicenseContainerAuxKeys(parent, result);
        }

        internal static LicenseContainerAuxKeys EnsureAuxKeys(LicenseContainerRoot parent, XmlElement store)
        {
            var result = Find(parent, store);
            if (result != null)
            {
                return result;
            }

            var doc = store.OwnerDocument;
            var snAttr = doc.CreateAttribute(LicenseContainer.SNAttributeName);
            snAttr.Value = StaticSerial;
            var element = doc.CreateElement(FullElementName, Uri);
            element.Attributes.Append(snAttr);
            // The new element carries the fixed SN value and is placed before every existing child
            // of store.
            store.InsertBefore(element, store.FirstChild);
            return new LicenseContainerAuxKeys(parent, element);
        }

        public bool Add(byte[] newKey)
        {
            // Keys is null when the wrapper is invalid or the stored data does not parse. In that
            // case All yields null, and null != true makes Add return false. Duplicates are
            // detected by comparing byte content.
            if(Keys?.All(x => !x.SequenceEqual(newKey)) != true)
            {
                return false;
            }
            // Assigning through the setter rewrites the whole attribute and replaces the cache.
            Keys = Keys.Concat(new[] { newKey }).ToList();
            return true;
        }
    }
}
