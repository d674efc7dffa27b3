using System.Reflection;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Web.I18n
{
  /// <summary>
  /// Loads a resource assembly from its file.
  /// </summary>
  internal class AssemblyLoader : IAssemblyLoader
  {
    public _Assembly LoadAssembly(string filePath)
    {
      return Assembly.LoadFrom(filePath);
    }
  }
}
