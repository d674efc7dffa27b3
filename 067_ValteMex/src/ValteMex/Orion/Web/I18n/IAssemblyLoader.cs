/*
 * Abstracts loading an assembly from a file path as _Assembly.
 */
using System.Runtime.InteropServices;

namespace ValteMex.Orion.Web.I18n
{
  public interface IAssemblyLoader
  {
    _Assembly LoadAssembly(string filePath);
  }
}
