using System;
using System.ComponentModel;
using System.Globalization;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    /// <summary>
    /// Converts a configuration string such as "1.2.3.4" to a <see cref="Version"/> and back
    /// (System.ComponentModel.VersionConverter is missing from .NET Framework 4.8).
    /// </summary>
    internal class VersionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                return string.IsNullOrWhiteSpace(text) ? null : Version.Parse(text.Trim());
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Version version)
            {
                return version.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
