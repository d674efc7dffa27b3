/*
 * Lists diagnostic nodes keyed by string and lists running work asynchronously, while Run and
 * GetServer return synchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ValteMex.Orion.HealthPage.WebApi.Models;

namespace ValteMex.Orion.HealthPage.WebApi.Services
{
    public interface IActiveDiagnosticsProxy
    {
        Task<Dictionary<string, DiagnosticNode>> ListAsync();
        /// <summary>
        /// Takes test ids and returns a Guid, the same key type ListRunningAsync maps to id lists.
        /// </summary>
        Guid Run(List<string> testIds);
        Task<Dictionary<Guid, List<string>>> ListRunningAsync();
        OrionServer GetServer();
    }
}
