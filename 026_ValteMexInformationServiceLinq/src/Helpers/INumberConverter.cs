/*
 * Declares conversion of a number's text to an object, optionally using a given culture.
 */
using System.Globalization;

namespace ValteMex.InformationService.Linq.Helpers
{
    public interface INumberConverter
    {
        object ConvertFrom(string value);
        object ConvertFrom(CultureInfo culture, string value);
    }
}
