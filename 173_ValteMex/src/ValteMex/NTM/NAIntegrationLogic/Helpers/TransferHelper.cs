/*
 * Holds shared constants: the file extension for exported proxy maps and a numeric proxy file
 * type.
 */
namespace ValteMex.NTM.NAIntegrationLogic.Helpers;

public static class TransferHelper
{
  public static readonly string ProxyFileExtesion = ".ntmmap";
  public static readonly int ProxyFileType = 500;
}
