/*
 * Executor run with an optional string parameter; it can be aborted and exposes its Progress and a
 * GUID id.
 */
using System;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Common.Installer.Session.Executors
{
    public interface IExecutor
    {
        Progress Progress { get; }
        void Execute(string param = null);
        void Abort();
        Guid GetId();
    }
}
