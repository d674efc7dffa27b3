// Interfaces of the two providers CheckMaintenanceConfigurator uses (registry values, installed UI locales).
using System.Collections.Generic;

namespace ValteMex.Licensing.Installer
{
    public interface IRegistryValueProvider
    {
        string GetValue(string registryPath, string key);
    }

    public interface IInstalledLocalesProvider
    {
        IEnumerable<string> GetLocalesInExecutable();
    }
}
