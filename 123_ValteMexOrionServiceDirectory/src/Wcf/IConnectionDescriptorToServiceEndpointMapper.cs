using System.ServiceModel.Description;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    /// <summary>
    /// Mapper between <see cref="IConnectionDescriptor"/> and <see cref="ServiceEndpoint"/>.
    /// </summary>
    public interface IConnectionDescriptorToServiceEndpointMapper
    {
        /// <summary>
        /// Converts <see cref="ServiceEndpoint"/> to <see cref="IConnectionDescriptor"/>.
        /// </summary>
        /// <param name="serviceEndpoint">Specified <see cref="ServiceEndpoint"/> to convert.</param>
        /// <param name="serviceDescription">Explicit <see cref="ServiceDescription"/> to share among multiple endpoints.</param>
        IConnectionDescriptor Map(ServiceEndpoint serviceEndpoint, ServiceDescription serviceDescription);

        /// <summary>
        /// Converts <see cref="IConnectionDescriptor"/> to <see cref="ServiceEndpoint"/>.
        /// </summary>
        /// <param name="connectionDescriptor">Specified <see cref="IConnectionDescriptor"/> to convert.</param>
        ServiceEndpoint Map<TContract>(IConnectionDescriptor connectionDescriptor);
    }
}
