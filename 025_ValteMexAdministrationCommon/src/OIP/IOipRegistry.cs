/*
 * Reads a registry value, by value name, as a string or an int, and writes a value with an
 * explicit RegistryValueKind.
 */
using Microsoft.Win32;

namespace ValteMex.Administration.Common.OIP
{
    public interface IOipRegistry
    {
        string GetValueKeyAsString(string valueKey);
        int GetValueKeyAsInt32(string valueKey);
        void SetKey(string valueKey, object value, RegistryValueKind valueKind);
    }
}
