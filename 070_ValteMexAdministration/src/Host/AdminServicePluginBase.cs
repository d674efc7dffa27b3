/*
 * Hosts one WCF service instance for an admin plugin. The constructor checks and stores the
 * service with its feature and binding configuration names. Start opens a secured host through the
 * WCF helper, and disposal closes that host.
 */
using System.ServiceModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.Host
{
	internal class AdminServicePluginBase<TService> : AdminPluginBase
	{
		private readonly TService service;
		private readonly IWcfHelper wcfHelper;
		private readonly string bindingConfigName;
		private readonly string featureName;
		private ServiceHost wcfServiceHost;

		internal AdminServicePluginBase(IWcfHelper wcfHelper, TService service, string featureName, string bindingConfigName)
		{
			Require.NotNull(wcfHelper, "wcfHelper");
			Require.NotNull(service, "service");
			Require.NotNull(featureName, "featureName");

			this.service = service;
			this.wcfHelper = wcfHelper;
			this.featureName = featureName;
			this.bindingConfigName = bindingConfigName;
		}

		public override void Start()
		{
			// The null check makes a repeated Start open the host only once.
			if (wcfServiceHost == null)
			{
				wcfServiceHost = wcfHelper.OpenSecure(service, featureName, bindingConfigName);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (wcfServiceHost != null && disposing)
			{
				wcfServiceHost.Close();
			}
		}
	}
}
