/*
 * Pairs a language string with a locale string for language selection.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class ProductLanguageData
    {
        public string Language { get; set; }

        public string Locale { get; set; }
    }
}
