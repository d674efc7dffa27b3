/*
 * Default provider: each call builds a new wrapper around System.Resources.ResourceManager for the
 * base name and assembly, and the wrapper exposes only GetResourceSet through IResourceManager.
 */
using System.Resources;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Web.I18n
{
  internal class ResourceManagerProvider : IResourceManagerProvider
  {
    public IResourceManager GetResourceManager(string baseName, _Assembly assembly)
    {
      return new ResourceManagerWrapper(baseName, assembly);
    }
  }

  internal class ResourceManagerWrapper : IResourceManager
  {
    public ResourceManagerWrapper(string baseName, _Assembly assembly)
    {
      // The cast needs the _Assembly to be a real System.Reflection.Assembly; any other
      // implementation throws InvalidCastException here.
      manager = new ResourceManager(baseName, (System.Reflection.Assembly)assembly);
    }

    private readonly ResourceManager manager;

    public System.Collections.IEnumerable GetResourceSet(System.Globalization.CultureInfo cultureInfo, bool createIfNotExists, bool tryParents)
    {
      return manager.GetResourceSet(cultureInfo, createIfNotExists, tryParents);
    }
  }
}
