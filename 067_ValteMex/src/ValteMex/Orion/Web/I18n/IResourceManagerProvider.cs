/*
 * Creates an IResourceManager for a resource base name inside a given assembly.
 */
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Web.I18n
{
  public interface IResourceManagerProvider
  {
    IResourceManager GetResourceManager(string baseName, _Assembly assembly);
  }
}
