/*
 * Maps raw values to the localized labels of the members of an enum type named in the transformer
 * configuration. Init builds the lookup once from the enumType element and the optional
 * valueIsEnumName element. The Transform overloads then look up the ToString of one value column
 * case-insensitively and return the raw text when no key matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Internationalization.Extensions;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
    /// <summary>
    /// Transform sqldataset value to the localized label of the matching member of a configured enum type.
    /// Useable for enum values.
    /// </summary>
    internal class EnumFromType: IEnumApplicationType
	{
		Dictionary<string, string> items;

        public void Init(XElement config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            var type = config.GetElementValue("enumType");
            if (type == null)
                throw new ArgumentNullException("enumType");

	        // The enum must be int-backed, because each of its values is cast to int below.
	        var t = TypeFactory.GetType(type);
	        Func<int, string> selector = i => i.ToString();
	        var vValueIsEnumName = config.GetElementValue("valueIsEnumName", "false");
	        // Only the text "true", in any case, switches the keys from the numeric value to the
	        // member name.
	        if (vValueIsEnumName.Equals("true", StringComparison.OrdinalIgnoreCase) )
		        selector = i => Enum.GetName(t, i);

	        // Example: enum {Up = 1, Down = 2} gives keys "1" and "2", or "Up" and "Down" with
	        // valueIsEnumName. Members that share a value produce duplicate keys, which makes
	        // ToDictionary throw. The label falls back to the member name when LocalizedLabel
	        // returns null.
	        items = Enum.GetValues(t)
		        .Cast<int>()
		        .ToDictionary(selector, j => (Enum.ToObject(t, j) as Enum).LocalizedLabel() ?? ((Enum)Enum.ToObject(t, j)).ToString(),
			        StringComparer.OrdinalIgnoreCase);
		}

        public Dictionary<string, string> GetValueDisplayName()
        {
            return items;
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
            // Null and DBNull both render as an empty string.
            if (queriedValue == DBNull.Value || queriedValue == null)
                return string.Empty;
            string dispName;
            if (!GetValueDisplayName().TryGetValue(queriedValue.ToString(), out dispName))
                return queriedValue.ToString();
            return dispName;
        }

        public object Transform(object[] queriedValues, int[] ordinals)
        {
            // Without ordinals the value is read from column 0; otherwise only the first ordinal
            // is used.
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
