/*
 * Contract for writing an event message with a type id and an OrionEventCategory.
 */
namespace ValteMex.Orion.Core.Common
{
    public interface IOrionEventsDAL
    {
        void WriteEvent(string message, int eventTypeID, OrionEventCategory category);
    }
}
