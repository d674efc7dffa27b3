/*
 * Web API controller under api/healthpage/ad that serves active diagnostic results, result details
 * and Orion servers, starts test runs on servers, and silences or unsilences tests. Stored results
 * are reconciled per server against the test list held by TestListPoller, and discovered tests
 * with no stored result get placeholders. Runs go through an ActiveDiagnosticsProxy created for
 * each server, and silencing goes to the silenced checks repository. The results, details, run and
 * silencing actions catch exceptions, log them and return 500 with the exception, and a null
 * request body on run or silencing returns 400.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using ValteMex.Logging;
using ValteMex.Orion.HealthPage.WebApi.DataAccess;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ValteMex.Orion.HealthPage.WebApi.Models;
using ValteMex.Orion.HealthPage.WebApi.Services;
using ValteMex.Orion.HealthPage.WebApi.Hubs;

namespace ValteMex.Orion.HealthPage.WebApi.Controllers
{
    /// <summary>
    /// Restricts this controller to camelCase JSON, and the marker makes NotifyDbPollerFilter call
    /// RegisterCall before each action.
    /// </summary>
    [RoutePrefix("api/healthpage/ad")]
    [ActiveDiagnosticConfiguration]
    [NotifyDbPoller]
    public class ActiveDiagnosticsController : ApiController
    {
        private readonly IActiveDiagnosticResultsRepository adrRepository;
        private readonly IOrionServersRepository serversRepository;
        private readonly ICategoryRepository categoryRepository;
        private readonly ISilencedChecksRepository silencedRepository;
        /// <summary>
        /// Holds the tests discovered on each server, keyed by server id and then by test id. This
        /// controller only reads it.
        /// </summary>
        private readonly TestListPoller testListPoller;
        private static readonly Log Log = new Log();

        public ActiveDiagnosticsController(
            IActiveDiagnosticResultsRepository adrRepository,
            IOrionServersRepository serversRepository,
            ICategoryRepository categoryRepository,
            ISilencedChecksRepository silencedRepository,
            TestListPoller testListPoller)
        {
            this.adrRepository = adrRepository;
            this.serversRepository = serversRepository;
            this.categoryRepository = categoryRepository;
            this.silencedRepository = silencedRepository;
            this.testListPoller = testListPoller;
        }

        /// <summary>
        /// Example: server 3 has stored results for tests A and B, and the poller lists A and C. B
        /// is removed, A is kept, and C is added as a placeholder with status None. A server with
        /// no entry in the poller keeps its stored results unchanged.
        /// </summary>
        [Route("results")]
        [HttpGet]
        [CacheDisable]
        public IHttpActionResult GetLatestResults()
        {
            IEnumerable<ActiveDiagnosticTest> silenced;
            try
            {
                var latestResults = adrRepository.List();
                var servers = serversRepository.GetAllServers().ToList();
                // Loaded once, so every placeholder's IsSilenced check uses the same list.
                silenced = silencedRepository.List();
                foreach (var server in servers)
                {
                    var availableTests = testListPoller.All.TryGetValue(server.ServerId, out Dictionary<string, DiagnosticNode> discoveredTests) ? discoveredTests : null;
                    if (availableTests == null)
                    {
                        Log.WarnFormat("No tests were discovered on server {0}.", server.ServerName);
                        continue;
                    }
                    // Drops this server's stored results whose test is no longer discovered. Other
                    // servers' results are untouched.
                    latestResults.RemoveAll(dbr => dbr.ServerId == server.ServerId && availableTests.All(kvp => kvp.Key != dbr.TestId));
                    // Deferred query: each check made during AddRange re-scans latestResults as it
                    // stands at that moment.
                    var resultsByServer = latestResults.Where(dbr => dbr.ServerId == server.ServerId);
                    latestResults.AddRange(availableTests
                        .Where(kvp => resultsByServer.All(r => r.TestId != kvp.Key))
                        .Select(kvp => ConvertFromNode(server.ServerId, kvp.Key, kvp.Value, silenced)));
                }
                return Ok(latestResults);
            }
            catch (Exception ex)
            {
                Log.Error("An error occured while retrieving last active diagnostic results.", ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// endDate is bound from the query string. A null from the repository becomes 404.
        /// </summary>
        [Route("results/{serverId:int}/{className}/{methodName}")]
        [HttpGet]
        [CacheDisable]
        public IHttpActionResult GetDetails(int serverId, string className, string methodName, [FromUri] DateTime endDate)
        {
            try
            {
                var test = new ActiveDiagnosticTest(className, methodName);
                var result = adrRepository.GetDetails(serverId, test, endDate);
                if (result == null)
                {
                  Log.ErrorFormat("No AD test details found for test with serverId: {0}, className {1}, methodName: {2}, endDate: {3}.", serverId, className, methodName, endDate);
                  return NotFound();
                }
                
                return Ok(result);
            }
            catch (Exception ex)
            {
                Log.Error("An error occured while retrieving active diagnostic details.", ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Merges all entries per server, removes duplicate ids, and runs only on servers the
        /// repository returns, with one RunResult per server run. Example:
        /// [{1,[a,b]},{1,[b,c]},{9,[x]}] with servers 1 and 2 runs a, b and c on server 1. Server 9
        /// is dropped without a message, and server 2 is skipped.
        /// </summary>
        [Route("tests/run")]
        [HttpPost]
        public IHttpActionResult Run(RunInfo[] runInfos)
        {
            if (runInfos == null)
            {
                Log.Error("Null runInfos received.");
                return BadRequest("Null runInfos received.");
            }

            var results = new List<RunResult>();

            try
            {
                // A null TestIds in any entry throws here and yields 500, not 400.
                var testIdsByServer = runInfos.GroupBy(x => x.ServerId).ToDictionary(k => k.Key, v => v.SelectMany(x => x.TestIds.Select(y => y)).Distinct().ToArray());
                var servers = serversRepository.GetAllServers().ToList();
                foreach (var server in servers)
                {
                    if (!testIdsByServer.TryGetValue(server.ServerId, out string[] ids)) continue;
                    // A server whose merged list is empty gets no run and no entry in the
                    // response.
                    if (ids.Length == 0) continue;
                    results.Add(RunOnServer(server, new RunInfo { ServerId = server.ServerId, TestIds = ids }));
                }
                return Ok(results);
            }
            catch (Exception ex)
            {
                Log.Error("An error occured while running active diagnostic tests.", ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Each body entry must be in the string form that ActiveDiagnosticTest.TryParse accepts.
        /// </summary>
        [Route("tests/silence")]
        [HttpPost]
        public IHttpActionResult SilenceTests(string[] testIds)
        {
            return HandleSilencingAction(testIds, true);
        }

        [Route("tests/unsilence")]
        [HttpPost]
        public IHttpActionResult UnsilenceTests(string[] testIds)
        {
            return HandleSilencingAction(testIds, false);
        }

        [Route("servers")]
        [HttpGet]
        public IHttpActionResult GetServers()
        {
            var result = serversRepository.GetAllServers();
            return Ok(result);
        }

        /// <summary>
        /// A null from the repository maps to 404.
        /// </summary>
        [Route("servers/{serverId:int}")]
        [HttpGet]
        public IHttpActionResult GetServer(int serverId)
        {
            var result = serversRepository.GetServerById(serverId);
            if (result == null)
            {
                Log.ErrorFormat("No Orion server with ID {0} found.", serverId);
                return NotFound();
            }
            
            return Ok(result);
        }

        /// <summary>
        /// Status starts as Success and changes only on a null server or a proxy failure. Failures
        /// are caught here, so one server's error does not stop Run from reaching the remaining
        /// servers.
        /// </summary>
        private RunResult RunOnServer(OrionServer server, RunInfo runInfo)
        {
            var result = new RunResult
            {
                ServerId = runInfo.ServerId,
                Status = RunStatus.Success
            };

            if (server == null)
            {
                Log.ErrorFormat("No Orion server with ID {0} found. Tests run skipped.", runInfo.ServerId);
                result.Status = RunStatus.ServerNotFound;
                return result;
            }

            Log.DebugFormat("Orion Server: {0}. Spawning tests {1}", server.ServerName, string.Join("; ", runInfo.TestIds));

            try
            {
                // A new proxy is made for each call. On failure, only the exception message goes
                // back in ErrorDetails.
                var proxy = ActiveDiagnosticsProxy.CreateForServer(server);
                proxy.Run(runInfo.TestIds.ToList());
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                result.Status = RunStatus.ServerError;
                result.ErrorDetails = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Builds a placeholder for a discovered test with no stored result: display data from the
        /// node, the category from the repository, status None and the end date set to now in UTC.
        /// IsSilenced compares each silenced test's ToString with testId, so it is true only when
        /// that string form matches the poller's key.
        /// </summary>
        private ActiveDiagnosticResult ConvertFromNode(int serverId, string testId, DiagnosticNode node, IEnumerable<ActiveDiagnosticTest> silenced)
        {
            return new ActiveDiagnosticResult(serverId, testId)
            {
                Priority = node.Priority,
                Category = categoryRepository.GetTestCategory(testId),
                DisplayName = node.DisplayName,
                DisplayNameInDefaultLocale = node.DisplayNameInDefaultLocale,
                Status = DiagnosticStatus.None,
                EndDate = DateTime.Now.ToUniversalTime(),
                IsSilenced = silenced.Any(t => t.ToString() == testId)
            };
        }

        /// <summary>
        /// Invalid ids are skipped, each remaining test is applied in order, and the response lists
        /// the string form of the tests actually handled. A failure partway returns 500, and tests
        /// already handled stay changed because each repository call runs on its own.
        /// </summary>
        private IHttpActionResult HandleSilencingAction(string[] testIds, bool silence)
        {
            if (testIds == null)
            {
                Log.Error("Null testIds received.");
                return BadRequest("Null testIds received.");
            }
            try
            {
                var tests = ParseTestIds(testIds);
                foreach (var test in tests)
                {
                    if (silence)
                    {
                        silencedRepository.Silence(test);
                    }
                    else
                    {
                        silencedRepository.Unsilence(test);
                    }
                }
                return Ok(tests.Select(t => t.ToString()));
            }
            catch (Exception ex)
            {
                var metadata = string.Format("An error occured while {0} active diagnostic tests.", silence ? "silencing" : "unsilencing");
                Log.Error(metadata, ex);
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Keeps input order and duplicates. Empty or all-invalid input gives an empty list, so the
        /// action returns 200 with an empty array.
        /// </summary>
        private List<ActiveDiagnosticTest> ParseTestIds(string[] testIds)
        {
            var parsedTests = new List<ActiveDiagnosticTest>();
            foreach (var testId in testIds)
            {
                if (!ActiveDiagnosticTest.TryParse(testId, out var test))
                {
                    Log.ErrorFormat("Invalid test id [{0}] received. Skiping.", testId);
                    continue;
                }
                parsedTests.Add(test);
            }
            return parsedTests;
        }
    }
}
