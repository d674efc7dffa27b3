/*
 * Abstracts reading and saving the primary locale registry value and a backup copy of it, as
 * paired get and save calls.
 */
namespace ValteMex.Administration.Utils
{
    public interface ILocaleConfigurator
    {
        void SavePrimaryLocaleBackupRegistryValue(string backupRegistryValue);
        void SavePrimaryLocaleRegistryValue(string value);
        
        string GetPrimaryLocaleBackupRegistryValue();
        string GetPrimaryLocaleRegistryValue();
    }
}
