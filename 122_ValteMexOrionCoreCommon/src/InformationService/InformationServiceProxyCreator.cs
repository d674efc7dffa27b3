using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Default implementation of IInformationServiceProxyCreator
	/// that provides a method to create instances of IInformationServiceProxy2 on demand
	/// </summary>
	public class InformationServiceProxyCreator : IInformationServiceProxyCreator
	{
		private Func<IInformationServiceProxy2> func;

		/// <summary>
		/// Initializes a new instance of the <see cref="InformationServiceProxyCreator"/> class.
		/// </summary>
		/// <param name="func">The function to create an information service with already set credentials.</param>
		public InformationServiceProxyCreator(System.Func<IInformationServiceProxy2> func)
		{
			// The delegate is checked here so that Create never invokes null.
			if (func == null)
			{
				throw new ArgumentNullException("func");
			}
			this.func = func;
		}

		/// <summary>
		/// Creates an instance of IInformationServiceProxy2 using the supplied function.
		/// </summary>
		/// <returns>instance of an information service proxy</returns>
		public IInformationServiceProxy2 Create()
		{
			// Each call runs the delegate again, so whether a proxy is new or shared depends on
			// the supplied function.
			return this.func.Invoke();
		}
	}
}
