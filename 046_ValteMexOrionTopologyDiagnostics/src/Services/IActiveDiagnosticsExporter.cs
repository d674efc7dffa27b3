/*
 * Contract for turning the diagnostic results of one source and destination node pair into an
 * in-memory export stream.
 */
using System.Collections.Generic;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;
using System.IO;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public interface IActiveDiagnosticsExporter
    {
        MemoryStream ExportResults(IEnumerable<ActiveDiagnosticResult> results, int sourceNodeId, int destinationNodeId);
    }
}
