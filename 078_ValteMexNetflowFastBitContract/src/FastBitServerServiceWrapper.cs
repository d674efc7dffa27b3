/*
 * Wraps a server service instance that is handed in from inside this assembly, and disposing the
 * wrapper disposes that instance. Only this assembly can construct the wrapper or read the wrapped
 * instance.
 */
using System;

namespace ValteMex.Netflow.FastBit.Contract
{
	public class FastBitServerServiceWrapper : IDisposable
	{
		private INTAFastBitServerService fastBitServerServiceInstance;

		internal FastBitServerServiceWrapper(INTAFastBitServerService FastBitServerServiceInstance)
		{
			fastBitServerServiceInstance = FastBitServerServiceInstance;
		}

		internal INTAFastBitServerService Instance { get { return fastBitServerServiceInstance; } }
		
		public void Dispose()
		{
			fastBitServerServiceInstance.Dispose();
		}
	}
}
