/*
 * Bundles installer UI settings: the selected locale, the default pre-flight report path, the OIP
 * prompt and checkbox flags, whether language selection is shown, and the product languages on
 * offer.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class InstallationSettings
    {
        public string SelectedProductLocale { get; set; }

        public string PreFlightReportDefaultPath { get; set; }

        public bool ShowOipEmailPrompt { get; set; }

        public bool IsOipChecked { get; set; }

        public bool IsOipVisible { get; set; }

        public bool ShouldShowLanguageSelection { get; set; }

        public ProductLanguageData[] AvailableProductLanguages { get; set; }
    }
}
