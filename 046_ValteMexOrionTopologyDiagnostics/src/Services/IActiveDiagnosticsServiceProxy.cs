/*
 * Disposable client for the active diagnostics service that also reports which server host it
 * targets.
 */
using System;
using ValteMex.Administration.ActiveDiagnosticsService.Contract;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public interface IActiveDiagnosticsServiceProxy : IActiveDiagnosticsService, IDisposable
    {
        string ServerHost { get; }
    }
}
