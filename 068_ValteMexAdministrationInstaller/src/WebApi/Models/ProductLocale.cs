/*
 * Pairs a locale with a language, holding the same two fields as ProductLanguageData.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class ProductLocale
    {
        public string Locale { get; set; }

        public string Language { get; set; }
    }
}
