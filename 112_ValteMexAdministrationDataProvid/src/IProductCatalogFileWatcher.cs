/*
 * Declares a disposable watcher with a register call and a pair of calls that turn event raising
 * off and back on.
 */
using System;

namespace ValteMex.Administration.DataProviders
{
    public interface IProductCatalogFileWatcher : IDisposable
    {
        void RegisterProductCatalogFileWatcher();

        void DisableRaisingEvents();

        void EnableRaisingEvents();
    }
}
