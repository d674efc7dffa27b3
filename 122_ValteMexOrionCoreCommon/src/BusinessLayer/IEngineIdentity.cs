/*
 * Read-only view of an engine identifier, shared by headers and channel extensions.
 */
namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <summary>Dravonix engine identification</summary>
    public interface IEngineIdentity
    {
        int EngineId { get; }
    }
}
