/*
 * Declares refresh by RefreshType for subscribed IResetable objects, and a lock returned as
 * IDisposable, which lets a using block bound it.
 */
using System;

namespace ValteMex.Administration.Common.Refresh
{
    public enum RefreshType
    {
        ProductCatalog,
        All,
        Colllection
    }

    public interface IRefreshService
    {
        void Subscribe(IResetable subscriber);
        void Refresh(RefreshType type);
        IDisposable LockRefresh();
    }
}
