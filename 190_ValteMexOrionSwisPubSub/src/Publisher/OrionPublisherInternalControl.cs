/*
 * Holds one settable flag that marks the internal publisher disabled.
 */
namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    public class OrionPublisherInternalControl
    {
        public bool InternalPublisherDisabled { get; set; }
    }
}
