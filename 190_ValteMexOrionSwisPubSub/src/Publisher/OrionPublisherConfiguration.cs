/*
 * Extends the base publisher configuration with a settable indication publisher creator and a
 * buffer capacity.
 */
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.PubSub.Implementation.Publisher;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    public class OrionPublisherConfiguration : PublisherConfiguration, IOrionPublisherConfiguration
    {
        public IIndicationPublisherCreator IndicationPublisherCreator { get; set; }
        public int BufferCapacity { get; set; }
    }
}
