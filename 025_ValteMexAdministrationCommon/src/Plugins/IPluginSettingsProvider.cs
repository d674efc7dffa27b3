/*
 * Declares lookup of plugin settings by type T, plus a check for whether they exist.
 */
namespace ValteMex.Administration.Common.Plugins
{
    public interface IPluginSettingsProvider
    {
        T GetSettings<T>();
        bool SettingsExist<T>();
    }
}
