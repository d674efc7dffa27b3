/*
 * Callback signature for handing a caught business layer exception to a handler.
 */
namespace ValteMex.Orion.Core.Common
{
    public delegate void HandleBusinessLayerException(System.Exception ex);
}
