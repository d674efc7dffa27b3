/*
 * Starts diagnostics runs and returns their results, cancels a run by object ID, and lists the
 * objects currently being processed.
 */
using System.Collections.Generic;
using ValteMex.Orion.Diagnostics.WebApi.Models;

namespace ValteMex.Orion.Diagnostics.WebApi.Services
{
    public interface IServiceManager
    {
        IEnumerable<DiagnosticsResult> Run(RunDiagnosticsParameters p);
        void Cancel(DiagnosticsObjectId id);
        IEnumerable<DiagnosticsObject> GetCurrentState();
    }
}
