using System.Threading.Tasks;

namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// Returns endpoint descriptor for given descriptor
    /// </summary>
    /// <remarks>
    /// For UDT types has to use ContractInfoHelper to determine the endpoint connection type and thumbprint
    /// </remarks>
    public interface IEndpointDescriptorProvider<in TServiceDescriptor>
    {
        /// <summary>
        /// The descriptor returned here is the key for pooling, so equal results share one channel
        /// pool.
        /// </summary>
        Task<IEndpointDescriptor> GetEndpointDescriptorAsync(TServiceDescriptor serviceDescriptor);
    }
}
