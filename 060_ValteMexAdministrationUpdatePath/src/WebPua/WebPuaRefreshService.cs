/*
 * A refresh service that does nothing: subscribers are dropped, Refresh has no effect, and
 * LockRefresh returns a disposable with an empty dispose action.
 */
using System;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
	internal class WebPuaRefreshService : IRefreshService
	{
		public void Subscribe(IResetable subscriber)
		{
		}

		public void Refresh(RefreshType type)
		{
		}

		public IDisposable LockRefresh()
		{
			return new DisposableObject(() => { });
		}
	}
}
