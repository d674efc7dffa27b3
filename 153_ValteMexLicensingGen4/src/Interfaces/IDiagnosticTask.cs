/*
 * A named diagnostic step with a settable Order; Run receives a string-keyed dictionary of earlier
 * results, so one step can depend on others.
 */
using ValteMex.Licensing.Gen4.Models;
using System.Collections.Generic;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IDiagnosticTask
    {
        string Name { get; }
        string Id { get; }
        int Order { get; set; }
        TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults);
    }
}
