using System;
using System.Threading.Tasks;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Raises an event on the thread pool, each handler on its own; a handler that throws is
	/// logged and does not stop the others.
	/// </summary>
	internal static class AsyncHelper
	{
		private static readonly Log log = new Log();

		public static void FireAsync<TEventArgs>(EventHandler<TEventArgs> handlers, object sender, TEventArgs args)
		{
			if (handlers == null)
				return;

			foreach (EventHandler<TEventArgs> handler in handlers.GetInvocationList())
			{
				Task.Run(() =>
				{
					try
					{
						handler(sender, args);
					}
					catch (Exception ex)
					{
						log.Error("An event handler failed.", ex);
					}
				});
			}
		}
	}
}
