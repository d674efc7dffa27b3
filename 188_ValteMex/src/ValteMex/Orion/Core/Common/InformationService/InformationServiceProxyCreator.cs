/*
 * Adapts a delegate to IInformationServiceProxyCreator; the constructor rejects a null delegate,
 * and each Create call runs the delegate again, so every call can yield a new connection.
 */
using System;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Core.Common.InformationService 
{ 
	[Obsolete("Use SwisConnectionProxyCreator")] 
	public class InformationServiceProxyCreator : IInformationServiceProxyCreator 
	{ 
		private Func<IInformationServiceProxy2> func; 
		public InformationServiceProxyCreator(Func<IInformationServiceProxy2> func) 
		{ 
			if (func == null) 
			{ 
				throw new ArgumentNullException("func"); 
			} 
			this.func = func; 
		} 
		public IInformationServiceProxy2 Create() 
		{ 
			return this.func(); 
		} 
	} 
} 
