using System;
using System.ComponentModel;
using System.Globalization;

namespace ValteMex.InformationService.Linq.Helpers
{
    /// <summary>
    /// Boolean converter that also reads the numeric form "1"/"0" the service may send.
    /// </summary>
    public class CustomBooleanConverter : BooleanConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                text = text.Trim();
                if (text == "1")
                    return true;
                if (text == "0")
                    return false;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
