/*
 * Declares internal lookups for the default key and for a key by id.
 */
namespace ValteMex.Orion.Security.KeyManagement
{
    public abstract class FileKeyManagerBase
    {
        internal abstract Key GetDefaultKey();

        internal abstract Key GetKey(int id);
    }
}
