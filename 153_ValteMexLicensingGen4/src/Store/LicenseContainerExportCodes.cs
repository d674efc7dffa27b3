/*
 * Reads and writes the list of export code records kept as child elements of one XML element, each
 * record holding an id, a tick timestamp, a number and optional base64 keys. Validity is worked
 * out lazily on the first read of IsValid and only requires the element to exist. Add appends a
 * new record. All parses every child through FromNode and drops the ones that fail. Cleanup uses
 * All to find and remove records older than a given span.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Gen4.Store
{
    /// <inheritdoc cref="LicenseContainerEntry" />
    public class LicenseContainerExportCodes
    {
        /// <summary>
        /// Node name within the export.
        /// </summary>
        public const string XmlNodeName = "codes";

        private static readonly Log _log = new Log();

        // ReSharper disable once InconsistentNaming
        private bool? _isValid;

        private readonly XmlElement _xmlElement;

        /// <summary>
        /// Init runs only on the first read; afterwards the cached _isValid is returned, so
        /// validity does not change even if the element is altered later.
        /// </summary>
        public bool IsValid => (_isValid ?? Init()._isValid).Value;

        public LicenseContainerExports Parent { get; private set; }

        public IEnumerable<ExportCode> All
        {
            get
            {
                if (!IsValid)
                {
                    return Enumerable.Empty<ExportCode>();
                }

                // Children that are not named code, or whose attributes fail to parse, become null
                // in FromNode and are filtered out; ToList returns a snapshot rather than a live
                // view of the child nodes.
                return _xmlElement.ChildNodes
                    .OfType<XmlElement>()
                    .Select(FromNode)
                    .Where(x => x != null)
                    .ToList();
            }
        }

        public LicenseContainerExportCodes(LicenseContainerExports parent, XmlElement element)
        {
            _xmlElement = element;

            Parent = parent;
        }

        private LicenseContainerExportCodes Init()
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
        /// Returns null instead of throwing when the element name is wrong or any of ticks, id or n
        /// fails to parse. For example, n="42" yields Code 42, while n="-1" or a missing n returns
        /// null because the value is parsed as uint.
        /// </summary>
        public ExportCode FromNode(XmlElement node)
        {
            if (node.LocalName != "code")
            {
                return null;
            }

            if (!long.TryParse(node.GetAttribute("ticks"), out var ticks))
            {
                return null;
            }

            if (!Guid.TryParse(node.GetAttribute("id"), out var id))
            {
                return null;
            }

            if (!uint.TryParse(node.GetAttribute("n"), out var code))
            {
                return null;
            }

            List<byte[]> bytesKeys = null;
            var keys = node.GetAttribute("keys");
            if (!string.IsNullOrWhiteSpace(keys))
            {
                // Splitting on commas and dropping empty pieces means a trailing or doubled comma
                // adds no entry; each remaining piece is base64 decoded.
                bytesKeys = keys
                    .Split(',')
                    .Select(x => x.Trim())
                    .Where(x => x.Length > 0)
                    .Select(Convert.FromBase64String)
                    .ToList();
            }

            return new ExportCode
            {
                Node = node,
                Ticks = ticks,
                Id = id,
                Code = code,
                Keys = bytesKeys
            };
        }

        public void Cleanup(TimeSpan span)
        {
            // The cutoff is the current time, passed through AllowTests, minus span. A record
            // whose Ticks is strictly below the cutoff is removed, so one exactly at the cutoff
            // stays.
            var old = DateTime.Now.AllowTests().Subtract(span).Ticks;

            // ToList fixes the set of stale records before any RemoveChild call changes the child
            // list being scanned.
            foreach (var code in All.Where(x => x.Ticks < old).ToList())
            {
                _xmlElement.RemoveChild(code.Node);
            }
        }
        public void Add(ExportCode code)
        {
            if (!IsValid)
            {
                return;
            }

            string keys = null;
            // The keys attribute is written only for a non-empty key list, which matches FromNode
            // leaving Keys null when the attribute is absent.
            if (code.Keys?.Any() ?? false)
            {
                keys = string.Join(",", code.Keys.Select(Convert.ToBase64String));
            }

            var node = _xmlElement.OwnerDocument.CreateElement("code");

            // The id uses format N (32 hex digits, no hyphens), which Guid.TryParse in FromNode
            // accepts; the numbers use the invariant culture so no culture-specific formatting
            // enters the attributes.
            node.SetAttribute("id", code.Id.ToString("N"));
            node.SetAttribute("ticks", code.Ticks.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute("n", code.Code.ToString(CultureInfo.InvariantCulture));

            if (keys != null)
            {
                node.SetAttribute("keys", keys);
            }

            _xmlElement.AppendChild(node);
        }
    }
}
