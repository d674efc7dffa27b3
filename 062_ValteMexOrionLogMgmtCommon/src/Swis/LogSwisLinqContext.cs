namespace ValteMex.Orion.LogMgmt.Common.Swis
{
	using System.Collections.Generic;
	using ValteMex.InformationService.Linq;
	using ValteMex.InformationService.Linq.Plugins;

	public class LogSwisLinqContext : OLMSwisContext
	{
		// this needs to be separate variable
		// because the one located in the base class is private
		private readonly ILinqProxy proxy;

		/// <summary>
		/// Both constructors keep the proxy so Create, Update and BulkDelete can reach it.
		/// </summary>
		public LogSwisLinqContext(LinqProxy proxy) : base(proxy)
		{
			this.proxy = proxy;
		}

		public LogSwisLinqContext(ILinqProxy proxy) : base(proxy)
		{
			this.proxy = proxy;
		}

		public string Create(string entityType, IDictionary<string, object> properties) => this.proxy.Create(entityType, properties);

		public void Update(string uri, IDictionary<string, object> propertiesToUpdate) => this.proxy.Update(uri, propertiesToUpdate);

		public void BulkDelete(string[] uris) => this.proxy.BulkDelete(uris);
	}
}
