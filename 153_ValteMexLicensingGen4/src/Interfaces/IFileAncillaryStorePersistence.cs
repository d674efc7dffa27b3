/*
 * Storage contract for FileAncillaryStoreSettings: an existence check, deletion, and loading or
 * saving the settings as one object.
 */
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    internal interface IFileAncillaryStorePersistence
    {
        void Delete();
        bool Exists();
        FileAncillaryStoreSettings LoadSettings();
        void SaveSettings(FileAncillaryStoreSettings settings);
    }
}
