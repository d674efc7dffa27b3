/*
 * Maps raw values to display names from a fixed list. The list comes from either the string-array
 * constructor, which maps each value to itself, or from Init, which reads item elements with a
 * value and an optional displayName. Lookups ignore case and fall back to the raw text; until one
 * of these sources has run, the dictionary is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
    /// <summary>
    /// Transform sqldataset value to display name taken from a configured list of values.
    /// Useable for enum values.
    /// </summary>
    internal class EnumValues : IEnumApplicationType
    {
        Dictionary<string, string> values;

        /// <summary>
        /// Leaves values null, so Init must run before a non-null value is transformed, or the
        /// lookup throws NullReferenceException.
        /// </summary>
        public EnumValues()
        {
        }

        public EnumValues(string[] values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            this.values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in values)
            {
                // The indexer lets repeated entries, including ones that differ only in case,
                // overwrite each other instead of throwing.
                this.values[item] = item;
            }
        }

        public void Init(XElement config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            // Example: an item with value "1" and displayName "Up" maps "1" to the
            // token-substituted "Up", and an item with only value "2" maps "2" to itself. A
            // missing value attribute throws NullReferenceException, and repeated values make
            // ToDictionary throw.
            values = config
                .Elements("item")
                .ToDictionary(n => n.Attribute("value").Value,
                j =>
                {
                    var at = j.Attribute("displayName");
                    if (at == null)
                        return j.Attribute("value").Value;
                    return TokenSubstitution.Parse(at.Value);
                }, StringComparer.OrdinalIgnoreCase);
        }

        public Dictionary<string, string> GetValueDisplayName()
        {
            return values;
        }

        public void Init(DataTransformer transformer)
        {
            this.Init(transformer.Config);
        }

        public Type GetOuputType()
        {
            return typeof(string);
        }

        public FieldRef[] GetRequiredProperties()
        {
            return null;
        }

        string Transform(object queriedValue)
        {
            if (queriedValue == DBNull.Value || queriedValue == null)
                return string.Empty;
            string dispName;
            if (!GetValueDisplayName().TryGetValue(queriedValue.ToString(), out dispName))
                return queriedValue.ToString();
            return dispName;
        }

        public object Transform(object[] queriedValues, int[] ordinals)
        {
            // Without ordinals column 0 is read; otherwise only the first ordinal is used.
            var ordinal = ordinals == null ? 0 : ordinals[0];
            var queriedValue = queriedValues[ordinal];
            return this.Transform(queriedValue);
        }

        public Func<object[], object> GetTransformDelegate(Type[] valueType, int[] ordinals)
        {
            var ord = ordinals == null ? 0 : ordinals[0];
            return x => this.Transform(x[ord]);
        }

        public IDataAggregator GetAggregator(Type[] valueType, int[] ordinals, Aggregate mode)
        {
            return null;
        }
    }
}
