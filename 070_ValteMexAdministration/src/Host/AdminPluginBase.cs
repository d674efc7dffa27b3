/*
 * Abstract admin plugin root: disposable base behaviour plus an abstract Start.
 */
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.Host
{
	internal abstract class AdminPluginBase : DisposableBase, IAdminPlugin
	{
		public abstract void Start();
			
		protected AdminPluginBase()
		{}
	}
}
