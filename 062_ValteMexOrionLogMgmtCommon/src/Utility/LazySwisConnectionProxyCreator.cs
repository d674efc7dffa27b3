/*
 * Defers building the real SWIS proxy creator until the first Create or CreateSwisConnection call,
 * then forwards both calls to it.
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
	using global::ValteMex.Common.Threading;
	using Orion.Core.Common;
	using Orion.Core.Common.InformationService;
	using Orion.Core.Common.Swis;

	internal class LazySwisConnectionProxyCreator : ISwisConnectionProxyCreator, IInformationServiceProxyCreator
	{
		private readonly LazyWithoutExceptionCache<ISwisConnectionProxyCreator> instance;

		public LazySwisConnectionProxyCreator(System.Func<ISwisConnectionProxyCreator> valueFactory)
		{
			this.instance = new LazyWithoutExceptionCache<ISwisConnectionProxyCreator>(valueFactory);
		}

		public IInformationServiceProxy2 Create()
		{
			// Both methods share the single deferred instance, so whichever is called first runs
			// the value factory.
			return instance.Value.Create();
		}

		public SwisConnectionProxy CreateSwisConnection()
		{
			return this.instance.Value.CreateSwisConnection();
		}
	}
}
