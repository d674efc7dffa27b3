/*
 * Declares one method that inserts an event for a network object.
 */
namespace ValteMex.Orion.Orchestrators.Common.DAL
{
    public interface IEventsDalWrapper
    {
        void InsertEvent(int networkNode, int netObjectID, string netObjectType, int eventType, string message);
    }
}
