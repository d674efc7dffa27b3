/*
 * Holds a lazily computed value that is rebuilt after a refresh. It subscribes to the service on
 * construction, and each Reset swaps in a new Lazy over the same factory. Reads hold the service's
 * read lock, so a Reset cannot swap the Lazy during a read.
 */
using System;
using ValteMex.Administration.Common.Refresh;

namespace ValteMex.Administration.DataProviders.Refresh
{
    public class ResetableLazy<T> : IResetable
    {
        private readonly IRefreshService refreshService;
        private readonly Func<T> valueFactory;
        private Lazy<T> lazy;

        public ResetableLazy(IRefreshService refreshService, Func<T> valueFactory)
        {
            this.refreshService = refreshService;
            this.valueFactory = valueFactory;
            InitializeLazy();
            this.refreshService.Subscribe(this);
        }

        public T Value
        {
            get
            {
                using (refreshService.LockRefresh())
                {
                    return lazy.Value;
                }
            }
        }

        public void Reset(RefreshType type)
        {
            InitializeLazy();
        }

        private void InitializeLazy()
        {
            // Lazy's default mode runs the factory once across threads and also caches any
            // exception it throws until the next Reset.
            lazy = new Lazy<T>(valueFactory);
        }
    }
}
