/*
 * Declares the contract for looking up the current engine's identifier and the primary engine's
 * name.
 */
namespace ValteMex.Orion.Swis.PubSub
{
    internal interface IEngineHelper
    {
        int GetCurrentEngineId();

        string GetPrimaryEngineName();
    }
}
