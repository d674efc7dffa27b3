/*
 * Converts between an enum-valued binding and a bool: Convert is true when the bound value equals
 * the converter parameter.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ValteMex.Orion.Installer
{
    class EnumBooleanConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // When the value is false, Binding.DoNothing leaves the source unchanged rather than
            // clearing it, so only the true side writes the parameter back.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }

        #endregion
    }
}
