/*
 * Property-grid converter that renders a string collection as the owning node's polling IP address
 * plus " (discovered)", or as empty when there is none, and a CustomRole collection as a single
 * space.
 */
using System;
using System.ComponentModel;

namespace  ValteMex.NTM.Client.MapDetails
{
    internal class CustomCollectionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && (value is StringValuesCollectionBase<string>))
            {
                // String collections must sit on a NodeBasicInfo, since the grid's instance is
                // cast to it.
                var nodeBasicInfo = (NodeBasicInfo)context.Instance;

                return string.IsNullOrEmpty(nodeBasicInfo.PollingIpAddress) ? string.Empty : nodeBasicInfo.PollingIpAddress + " (discovered)";
            }
            if (destType == typeof(string) && (value is StringValuesCollectionBase<CustomRole>))
            {
                return " ";
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
