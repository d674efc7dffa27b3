/*
 * Plugins suggest a thread culture from an untyped request and may return null to give no
 * suggestion.
 */
using System.Globalization;

namespace ValteMex.Orion.Core.Common.i18n.WebConsoleLanguage
{
    public interface IDetectorPlugin
    {
        CultureInfo SuggestLocaleForThread(object request);
    }
}
