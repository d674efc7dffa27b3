/*
 * Says where a subscribed notification is observed; Engine is the default.
 */
namespace ValteMex.Orion.PubSub
{
    public enum Scope
    {
        Engine,
        Server
    }
}
