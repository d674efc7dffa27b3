/*
 * Declares one licensing query: the element count licensed for a poller engine.
 */
namespace ValteMex.Orion.Core.Common
{
    public interface ISharedLicenseLogic
    {
        int GetLicensedElementsForPoller( int currentEngineId, string elementName, int? possibleMaxElementCount = null );
    }
}
