/*
 * Contract for translating strings into a culture, with a default culture, a settable detected
 * culture, a debug switch, and access to every loaded entry of a culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace ValteMex.Orion.Web.I18n
{
  public interface ITranslationProvider
  {
    bool DebugTranslations { get; set; }

    CultureInfo DefaultCulture { get; }
    
    CultureInfo DetectedCulture { get; set; }

    string Translate(string input);
    
    string TranslateIfNeeded(string input);

    string TranslateIfNeeded(string input, CultureInfo culture);

    string Translate(string input, CultureInfo culture);

    IDictionary<string, string> GetAllResources(CultureInfo culture);
  }
}
