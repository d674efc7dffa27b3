/*
 * Read contract for stored active diagnostic results: an unfiltered list, a list by job ids and
 * servers, a list by servers and statuses that can exclude silenced results, and details for one
 * test at an end date.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SQL;
using ValteMex.Orion.HealthPage.WebApi.Models;
using System.Data.SqlClient;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Orion.HealthPage.WebApi.DataAccess
{
    public interface IActiveDiagnosticResultsRepository
    {
        List<ActiveDiagnosticResult> List();

        List<ActiveDiagnosticResult> List(List<Guid> jobIds, IList<int> serverIdFilters);

        List<ActiveDiagnosticResult> List(IList<int> serverIdFilters, IList<DiagnosticStatus> statusFilters, bool includeSilenced = true);

        DiagnosticNode GetDetails(int serverId, ActiveDiagnosticTest test, DateTime endDate);
    }
}
