/*
 * Supplies the same endpoint descriptor for every service descriptor: the constructor stores a
 * non-null descriptor and each lookup returns it as an already completed task.
 */
using System;
using System.Threading.Tasks;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Factory
{
	/// <summary>
	/// Simple <see cref="IWcfEndpointDescriptorProvider{TServiceDescriptor}"/> that returns always initialization-time specified <see cref="IWcfEndpointDescriptor"/>.
	/// </summary>
	/// <typeparam name="TServiceDescriptor">A concrete service descriptor type</typeparam>
	public sealed class FixedWcfEndpointDescriptorProvider<TServiceDescriptor> : IWcfEndpointDescriptorProvider<TServiceDescriptor>

	{
		private readonly IWcfEndpointDescriptor _fixedWcfEndpointDescriptor;

		public FixedWcfEndpointDescriptorProvider(IWcfEndpointDescriptor fixedWcfEndpointDescriptor)
		{
			_fixedWcfEndpointDescriptor = fixedWcfEndpointDescriptor ?? throw new ArgumentNullException(nameof(fixedWcfEndpointDescriptor));
		}

		public Task<IWcfEndpointDescriptor> GetEndpointDescriptorAsync(TServiceDescriptor serviceDescriptor)
		{
			// The service descriptor argument is ignored, so all callers share one descriptor
			// instance, and no asynchronous work is done.
			return Task.FromResult(_fixedWcfEndpointDescriptor);
		}
	}
}
