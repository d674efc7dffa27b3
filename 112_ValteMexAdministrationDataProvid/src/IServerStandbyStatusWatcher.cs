/*
 * Declares a disposable watcher with a single Register call.
 */
using System;

namespace ValteMex.Administration.DataProviders
{
    public interface IServerStandbyStatusWatcher : IDisposable
    {
        void Register();
    }
}
