using ValteMex.Orion.Core.Common;
using ValteMex.Orion.PubSub.Implementation.Publisher;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    /// <summary>
    /// Extends the general publisher configuration with the common indication publisher creator and
    /// the buffer size.
    /// </summary>
    public interface IOrionPublisherConfiguration
        :
            IPublisherConfiguration
    {
        /// <summary>
        /// Provides an <see cref="IIndicationPublisherCreator"/> for the common indication publisher.
        /// </summary>
        IIndicationPublisherCreator IndicationPublisherCreator { get; }

        /// <summary>
        /// Specifies the maximum number of <see cref="System.Runtime.Serialization.DataContractAttribute">data contract</see> objects in the buffered message to the publishers.
        /// </summary>
        int BufferCapacity { get; }
    }
}
