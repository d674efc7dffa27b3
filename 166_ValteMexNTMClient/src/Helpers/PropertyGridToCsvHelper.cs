/*
 * Renders the public properties of an object that carry DisplayNameLocalizedAttribute as CSV text,
 * one "name,value," line per property. Line breaks separate the lines, with none at the end. A
 * value implementing IStringValuesCollectionBase is expanded from its comma-separated description
 * into several lines: the first carries the property name and the rest have an empty name column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ValteMex.NTM.Client.MapDetails;
using ValteMex.NTM.Client.Helpers;

namespace ValteMex.NTM.Client.Helpers
{
    public class PropertyGridToCsvHelper
    {
        private const char COMMA_SEPAROTOR_CHARACTER = ',';
        private const string PROPERTY_NAME_VALUE_STRING_FORMAT = "{0},{1},";

        public string GetCSVString(object propertyGridItemObject)
        {
            Dictionary<string, object> gridProperties = GetGridProperiesForCSV(propertyGridItemObject);
            string[] propertyNames = gridProperties.Keys.ToArray();
            StringBuilder sb = new StringBuilder();
            if (propertyNames.Length > 0)
            {
                // The first line is written alone so that AppendLine only separates lines, leaving
                // no trailing newline. An object with no attributed properties yields an empty
                // string.
                string s = FormStringFromPropertyGridValue(propertyNames[0], gridProperties[propertyNames[0]]);
                sb.Append(s);
                for (int i = 1; i < propertyNames.Length; i++)
                {
                    sb.AppendLine();
                    s = FormStringFromPropertyGridValue(propertyNames[i], gridProperties[propertyNames[i]]);
                    sb.Append(s);
                }
            }

            return sb.ToString();
        }

        private Dictionary<string, object> GetGridProperiesForCSV(object propertyGridItemObject)
        {
            Dictionary<string, object> gridProperies = new Dictionary<string, object>();
            var itemType = propertyGridItemObject.GetType();
            PropertyInfo[] props = itemType.GetProperties(BindingFlags.GetProperty | BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo prop in props)
            {
                var attrs = prop.GetCustomAttributes(typeof(DisplayNameLocalizedAttribute), true);
                // Only the first attribute found, inherited ones included, supplies the column
                // name. Two properties with the same display name make Dictionary.Add throw.
                if ((attrs != null) && (attrs.Length > 0) && (attrs[0] is DisplayNameLocalizedAttribute))
                {
                    string propName = ((DisplayNameLocalizedAttribute)attrs[0]).DisplayName;
                    var propValue = prop.GetValue(propertyGridItemObject, null);
                    gridProperies.Add(propName, propValue);
                }
            }

            return gridProperies;
        }

        private string FormStringFromPropertyGridValue(string propertyName, object propertyValue)
        {
            // Every line ends with a comma after the value. A null value gives "Name,,", and any
            // other non-collection value is written through its ToString.
            var s = String.Format(PROPERTY_NAME_VALUE_STRING_FORMAT, propertyName, String.Empty);
            if (propertyValue != null)
            {
                if (propertyValue is IStringValuesCollectionBase)
                    s = FormStringFromIStringValuesCollectionBase(propertyName, (IStringValuesCollectionBase)propertyValue);
                else
                    s = String.Format(PROPERTY_NAME_VALUE_STRING_FORMAT, propertyName, propertyValue);
            }

            return s;
        }

        private string FormStringFromIStringValuesCollectionBase(string propertyName, IStringValuesCollectionBase stringCollection)
        {
            StringBuilder sb = new StringBuilder();
            var collDescription = stringCollection.GetDescription();
            if (string.IsNullOrEmpty(collDescription))
                sb.AppendFormat(PROPERTY_NAME_VALUE_STRING_FORMAT, propertyName, String.Empty);
            else
            {
                // Example: the description "a,b,c" for property Ports yields "Ports,a,", then
                // ",b," and ",c," on their own lines. An empty or null description gives a single
                // "Ports,," line.
                var lines = collDescription.Split(COMMA_SEPAROTOR_CHARACTER);
                sb.AppendFormat(PROPERTY_NAME_VALUE_STRING_FORMAT, propertyName, lines[0]);
                for (int i = 1; i < lines.Length; i++)
                {
                    sb.AppendLine();
                    sb.AppendFormat(PROPERTY_NAME_VALUE_STRING_FORMAT, String.Empty, lines[i]);
                }
            }

            return sb.ToString();
        }
    }
}
