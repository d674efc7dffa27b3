/*
 * Web API endpoints for the topology diagnostics page: listing nodes and their details, listing
 * available tests, reading recent results for a source and destination node pair, downloading
 * those results as a zip, and starting test runs. Node and result data come from the injected
 * repositories, while tests are listed and run through a diagnostics service proxy created for the
 * local machine; result queries are scoped to Environment.MachineName as well. Node endpoints are
 * cached for ten minutes by CacheResult, while result endpoints send no-cache headers so each
 * request reads current data.
 */
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Attributes;
using ValteMex.Orion.TopologyDiagnostics.WebApi.DataAccess;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Services;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Controllers
{
	[RoutePrefix("api/topologydiagnostics")]
	[CamelCaseFormatController]
	public class TopologyDiagnosticsController : ApiController
	{
		static readonly Log s_log = new Log(typeof(TopologyDiagnosticsController));
		private readonly IActiveDiagnosticsServiceProxyFactory _proxyFactory;
		private readonly IActiveDiagnosticResultsRepository _adrRepository;
		private readonly INodesRepository _nodesRepository;
		private readonly IActiveDiagnosticsExporter _exporter;

		/// <summary>
		/// All four dependencies are required; a null one fails construction through
		/// Require.NotNull.
		/// </summary>
		public TopologyDiagnosticsController(
			IActiveDiagnosticsServiceProxyFactory proxyFactory,
			IActiveDiagnosticResultsRepository adrRepository,
			INodesRepository nodesRepository,
			IActiveDiagnosticsExporter exporter)
		{
			Require.NotNull(proxyFactory, nameof(proxyFactory));
			Require.NotNull(adrRepository, nameof(adrRepository));
			Require.NotNull(nodesRepository, nameof(nodesRepository));
			Require.NotNull(exporter, nameof(exporter));

			_proxyFactory = proxyFactory;
			_adrRepository = adrRepository;
			_nodesRepository = nodesRepository;
			_exporter = exporter;
		}

		/// <summary>
		/// Cached for 600 seconds, so nodes added to the database may take up to ten minutes to
		/// appear here.
		/// </summary>
		[Route("nodes")]
		[HttpGet]
		[CacheResult(Duration = 600)]
		public IHttpActionResult GetNodes()
		{
			var nodes = _nodesRepository.List();
			return Ok(nodes);
		}

		[Route("nodes/{nodeId:int}")]
		[HttpGet]
		[CacheResult(Duration = 600)]
		public IHttpActionResult GetNodeDetails(int nodeId)
		{
			// The int route constraint already rejects non-numeric IDs; 0 is treated as no node
			// and answered with 400.
			if (nodeId == 0)
			{
				return BadRequest();
			}

			var node = _nodesRepository.GetDetails(nodeId);
			if (node != null)
			{
				return Ok(node);
			}

			// A missing node is logged and answered with 404.
			s_log.ErrorFormat("No Node with ID {0} found.", nodeId);
			return NotFound();
		}

		/// <summary>
		/// CacheResult without Duration or SlidingExpiration keeps the test list until the cache
		/// evicts it, and with no arguments in the key every caller shares one entry.
		/// </summary>
		[Route("tests")]
		[HttpGet]
		[CacheResult]
		public async Task<IHttpActionResult> GetTestsAsync()
		{
			using (var proxy = _proxyFactory.CreateForServer(Environment.MachineName))
			{
				// Only tests for the TopologyDiagnosticsPage scenario are listed, each with empty status
				// and a default date because none has run yet.
				var adResults = await proxy.List(ExecutionScenario.TopologyDiagnosticsPage).ConfigureAwait(false);

				var testResults = adResults.Select(t => new ActiveDiagnosticResult
				{
					TestId = t.Key,
					Priority = t.Value.Priority,
					DisplayName = t.Value.DisplayName,
					DisplayNameInDefaultLocale = t.Value.DisplayNameInDefaultLocale,
					Status = DiagnosticStatus.None,
					EndDate = default(DateTime)
				});
				return Ok(testResults);
			}
		}

		[Route("results/{sourceNodeId:int}/{destinationNodeId:int}")]
		[HttpGet]
		[CacheDisable]
		[NotifyDbPoller]
		public IHttpActionResult GetResults(int sourceNodeId, int destinationNodeId)
		{
			// Both IDs must be nonzero; the pair is matched in order, so source 3 to destination 7
			// and source 7 to destination 3 are different result sets.
			if (sourceNodeId == 0 || destinationNodeId == 0)
			{
				return BadRequest();
			}

			var results = _adrRepository.List(Environment.MachineName, sourceNodeId, destinationNodeId);
			return Ok(results);
		}

		[Route("results/{className}/{methodName}/{sourceNodeId:int}/{destinationNodeId:int}")]
		[HttpGet]
		[CacheDisable]
		public IHttpActionResult GetResultDetails(string className, string methodName, int sourceNodeId, int destinationNodeId, [FromUri] DateTime endDate)
		{
			// The endDate from the query string must differ from default(DateTime), just as names
			// must be non-empty and IDs nonzero.
			if (string.IsNullOrEmpty(className) || string.IsNullOrEmpty(methodName) || sourceNodeId == 0 || destinationNodeId == 0 || endDate == default(DateTime))
			{
				return BadRequest();
			}

			try
			{
				DiagnosticNode details = _adrRepository.GetDetails(Environment.MachineName, className, methodName, sourceNodeId, destinationNodeId, endDate);
				if (details != null)
				{
					return Ok(details);
				}

				s_log.ErrorFormat("No AD test details found for test with serverName: {0}, className {1}, methodName: {2}, sourceNodeId: {3}, destinationNodeId: {4}, endDate: {5}.",
					Environment.MachineName, className, methodName, sourceNodeId, destinationNodeId, endDate);
				return NotFound();
			}
			catch (Exception ex)
			{
				// Repository failures here are logged and returned as 500 with the exception; the
				// other read endpoints do not catch them.
				s_log.Error("An error occured while retrieving active diagnostic details.", ex);
				return InternalServerError(ex);
			}
		}

		[Route("results/download/{sourceNodeId:int}/{destinationNodeId:int}")]
		[HttpGet]
		[CacheDisable]
		public IHttpActionResult DownloadResults(int sourceNodeId, int destinationNodeId)
		{
			if (sourceNodeId == 0 || destinationNodeId == 0)
			{
				return BadRequest();
			}

			var results = _adrRepository.List(Environment.MachineName, sourceNodeId, destinationNodeId);
			// An empty result set gives 404 instead of an empty archive.
			if (!results.Any())
			{
				s_log.ErrorFormat("No test results found for sourceNodeId: {0}, destinationNodeId {1}.", sourceNodeId, destinationNodeId);
				return NotFound();
			}

			var zipContent = _exporter.ExportResults(results, sourceNodeId, destinationNodeId).ToArray();
			var response = Request.CreateResponse(HttpStatusCode.OK);
			response.Content = new ByteArrayContent(zipContent);
			response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
			// The file name is the local time on a 12-hour clock with an AM/PM marker, then the
			// source and destination IDs, then .zip.
			response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
			{
				FileName = $"{DateTime.Now:yyyy-MM-dd_hh-mm-ss-tt}-{sourceNodeId}-{destinationNodeId}" + ".zip"
			};
			return ResponseMessage(response);
		}

		[Route("tests/run")]
		[HttpPost]
		[NotifyDbPoller]
		public IHttpActionResult Run(System.Collections.Generic.IEnumerable<RunInfo> runInfos)
		{
			if (runInfos == null)
			{
				s_log.Error("Null runInfos received.");
				return BadRequest("Null runInfos received.");
			}

			try
			{
				using (var proxy = _proxyFactory.CreateForServer(Environment.MachineName))
				{
					// Each run gets a fresh Guid, and the run infos are converted to an array
					// before the call, so a conversion error also ends in the catch below.
					proxy.Run(
						ExecutionScenario.TopologyDiagnosticsPage,
						Guid.NewGuid(),
						runInfos.Select(r => r.ToTestRunInfo()).ToArray());

					return Ok(new RunResult { Status = RunStatus.Success });
				}
			}
			catch (Exception ex)
			{
				// Failures still return 200; callers must read RunStatus.ServerError and the
				// exception message from the body.
				s_log.Error("An error occured while running topology diagnostics tests.", ex);
				return Ok(new RunResult { Status = RunStatus.ServerError, ErrorDetails = ex.Message });
			}
		}
	}
}
