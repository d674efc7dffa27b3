/*
 * Request and response shapes for test runs: target server with test ids, and per-server outcome.
 */
namespace ValteMex.Orion.HealthPage.WebApi.Models
{
    public class RunInfo
    {
        public int ServerId;
        public string[] TestIds;
    }

    public class RunResult
    {
        public int ServerId;
        public RunStatus Status;
        public string ErrorDetails;
    }
}
