/*
 * Holds the web console language setting, which can be "auto", "installed" or a culture name.
 */
namespace ValteMex.Orion.Core.Common.i18n.WebConsoleLanguage
{
    public interface ILanguageSettings
    {
        string WebConsoleLanguage { get; set; }
    }
}
