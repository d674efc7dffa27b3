/*
 * Declares storage for silenced diagnostic tests, which can be silenced, unsilenced, or listed
 * back as a sequence.
 */
using System.Collections.Generic;
using ValteMex.Orion.HealthPage.WebApi.Models;

namespace ValteMex.Orion.HealthPage.WebApi.DataAccess
{
    public interface ISilencedChecksRepository
    {
        void Silence(ActiveDiagnosticTest test);
        void Unsilence(ActiveDiagnosticTest test);
        IEnumerable<ActiveDiagnosticTest> List();
    }
}
