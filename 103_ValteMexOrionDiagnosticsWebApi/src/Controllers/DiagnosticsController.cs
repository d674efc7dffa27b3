/*
 * Exposes HTTP endpoints under the api/dow prefix for listing data collection options, starting
 * and cancelling diagnostics runs, reading diagnostics objects and the current state, and
 * downloading result archives. Reads go to the options poller, the repository or the service
 * manager, and runs and cancellations go through the service manager. A save folder read from the
 * local machine registry links Run and Download. Run checks free space on that folder's drive and
 * hands the folder to the manager, and Download serves .zip files only from that folder. The
 * actions catch exceptions from their main work and return a logged 500 response with a fixed
 * message, while expected failures use ErrorResponse with a chosen status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Diagnostics.WebApi.DataAccess;
using ValteMex.Orion.Diagnostics.WebApi.Hubs;
using ValteMex.Orion.Diagnostics.WebApi.Models;
using ValteMex.Orion.Diagnostics.WebApi.Services;
using ValteMex.Orion.Diagnostics.WebApi.Validation;

namespace ValteMex.Orion.Diagnostics.WebApi.Controllers
{
    [RoutePrefix("api/dow")]
    [DiagnosticConfiguration]
    [CacheDisable]
    [ValidateModel]
    public class DiagnosticsController : ApiController
    {
        /// <summary>
        /// Disk space reserved for each requested diagnostics object before a run may start.
        /// </summary>
        private const int FreeSpacePerServerMb = 200; //MB
        private readonly ILogger log;
        private readonly IServiceManager manager;
        private readonly IDiagnosticsObjectsRepository diagObjectsRepository;
        private readonly DataCollectionOptionsPoller optionsPoller;

        public DiagnosticsController(IDiagnosticsObjectsRepository diagObjectsRepository,
            IServiceManager manager,
            DataCollectionOptionsPoller optionsPoller,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(manager, nameof(manager));
            Require.NotNull(optionsPoller, nameof(optionsPoller));
            Require.NotNull(diagObjectsRepository, nameof(diagObjectsRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            // The logger is created for the runtime type, so a subclass would log under its own
            // type.
            this.log = loggerFactory(GetType());
            this.manager = manager;
            this.diagObjectsRepository = diagObjectsRepository;
            this.optionsPoller = optionsPoller;
        }

        /// <summary>
        /// Get diagnostics options for servers
        /// </summary>
        [Route("listoptions")]
        [HttpGet]
        public HttpResponseMessage GetDataCollectionOptions()
        {
            try
            {
                // The poller's current Options value is returned as is on every request, with no
                // call to remote servers here.
                var options = optionsPoller.Options;
                return Request.CreateResponse(HttpStatusCode.OK, options);
            }
            catch (Exception ex)
            {
                return ExceptionResponse("An error occured while retrieving collection options.", ex);
            }
        }

        /// <summary>
        /// Cancels diagnostics process by given diagnostics object ID
        /// </summary>
        [Route("cancel/{type}/{id}")]
        [HttpPost]
        public HttpResponseMessage Cancel([FromUri] DiagnosticsObjectType type, string id)
        {
            // The ID is built before the try block so the catch message can still name the object.
            var objectId = new DiagnosticsObjectId(type, id);

            try
            {
                log.Debug($"Cancelling diagnostics for object with ID: {objectId}.");
                manager.Cancel(objectId);
                return Request.CreateResponse(HttpStatusCode.OK);
            }
            catch (Exception ex)
            {
                return ExceptionResponse($"An error occured while cancelling running diagnostics object with ID: {objectId}.", ex);
            }
        }

        /// <summary>
        /// Starts diagnostic data pulling from Orion servers
        /// </summary>
        [Route("run")]
        [HttpPost]
        [ValidateParameters]
        public HttpResponseMessage Run([Required] RunDiagnosticsParameters parameters)
        {
            // GetFreeDiskSpace returns -1 on any failure, including a missing or empty registry
            // value. In those cases this returns the message below rather than an exception
            // response.
            var freeSpace = (int)GetFreeDiskSpace();
            if (freeSpace < 0)
            {
                return ErrorResponse("Could not determine free disk space on the server.", HttpStatusCode.InternalServerError);
            }

            // Worked example: 3 requested object IDs need 3 * 200 = 600 MB, so a drive with 500 MB
            // free is refused.
            var spaceNeeded = parameters.DiagObjectIds.Count * FreeSpacePerServerMb;
            if (freeSpace < spaceNeeded)
            {
                return ErrorResponse($"Not enough disk space on the server. There are only {freeSpace}Mb free but at least {spaceNeeded}Mb is required.", HttpStatusCode.InternalServerError);
            }

            try
            {
                // The folder is set on the parameters before Run so the manager receives the same
                // folder whose free space was just checked.
                parameters.SaveFolder = GetOrCreateSaveFolder();
                var results = manager.Run(parameters);
                log.Debug("Running diagnostics");
                return Request.CreateResponse(HttpStatusCode.OK, results);
            }
            catch (Exception ex)
            {
                return ExceptionResponse("An error occured while starting diagnostics.", ex);
            }
        }

        /// <summary>
        /// Download requested archive from the service
        /// </summary>
        [Route("download/{fileName}")]
        [HttpGet]
        [ValidateParameters]
        public HttpResponseMessage Download([FileResource] string fileName)
        {
            try
            {
                // A name containing ".." is refused, as is one not ending in .zip, compared
                // without regard to case. For example, "report.ZIP" passes and "../x.zip" is
                // refused.
                if (fileName.Contains("..") || !fileName.EndsWith(".zip", StringComparison.InvariantCultureIgnoreCase))
                {
                    return ErrorResponse($"{fileName} is not allowed or valid name of an archive.", HttpStatusCode.Forbidden);
                }

                var saveFolder = GetOrCreateSaveFolder();
                // Path.GetFileName keeps only the last path segment, so "sub\a.zip" resolves to
                // "a.zip" directly in the save folder.
                var filePath = Path.Combine(saveFolder, Path.GetFileName(fileName));

                if (!File.Exists(filePath))
                {
                    return ErrorResponse($"Archive file {fileName} was not found.", HttpStatusCode.NotFound);
                }

                var result = new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StreamContent(File.OpenRead(filePath))
                };
                result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                // The length is read from the file on disk so the client gets an exact
                // Content-Length for the streamed body.
                result.Content.Headers.ContentLength = new FileInfo(filePath).Length;
                return result;
            }
            catch (Exception ex)
            {
                return ExceptionResponse($"An error occured while downloading {fileName}.", ex);
            }
        }

        /// <summary>
        /// Returns a diagnostics object by it's unique ID.
        /// </summary>
        [Route("diagnosticsObjects/{type}/{id}")]
        [HttpGet]
        public HttpResponseMessage GetDiagnosticsObject([FromUri] DiagnosticsObjectType type, [FromUri] string id)
        {
            var objectId = new DiagnosticsObjectId(type, id);

            try
            {
                var diagObject = diagObjectsRepository.GetDiagnosticsObjectById(objectId);
                // A null from the repository means no match and gives a 404 rather than an empty
                // 200.
                if (diagObject == null)
                {
                    return ErrorResponse($"No diagnostic object with ID {objectId} found.", HttpStatusCode.NotFound);
                }

                return Request.CreateResponse(HttpStatusCode.OK, diagObject);
            }
            catch (Exception ex)
            {
                return ExceptionResponse($"An error occured while getting object type: {objectId.Type} id: {objectId.Id}.", ex);
            }
        }

        /// <summary>
        /// Returns all diagnostics objects with all its results.
        /// </summary>
        [Route("diagnosticsObjects")]
        [HttpPost]
        public HttpResponseMessage GetAllDiagnosticsObjects([FromBody] PagingParameters pagingParameters)
        {
            try
            {
                var diagObjects = diagObjectsRepository.GetDiagnosticsObjects(pagingParameters);
                return Request.CreateResponse(HttpStatusCode.OK, diagObjects);
            }
            catch (Exception ex)
            {
                return ExceptionResponse("An error occured while retrieving list of diagnostic objects.", ex);
            }
        }

        /// <summary>
        /// Lists all servers and statuses that are currently polled
        /// </summary>
        [Route("getCurrentState")]
        [HttpGet]
        public HttpResponseMessage GetCurrentState()
        {
            try
            {
                var items = manager.GetCurrentState();
                // Each object is paired with its CurrentResult in an anonymous object, so the JSON
                // carries the two properties "o" and "r".
                return Request.CreateResponse(HttpStatusCode.OK, items.Select(o => new {o = o, r = o.CurrentResult}));
            }
            catch (Exception ex)
            {
                return ExceptionResponse("An error occured while retrieving current state.", ex);
            }
        }

        /// <summary>
        /// Reads the SaveFolder value from the configured subkey in the 32-bit view of HKLM. It
        /// creates the directory if it is missing and returns the path. It throws
        /// EmptySaveFolderException when the key or value is absent or blank.
        /// </summary>
        private static string GetOrCreateSaveFolder()
        {
            const string subKey = @"SOFTWARE\ValteMex\Orion\SWA\Diagnostics";
            const string dirSaveKey = "SaveFolder";

            using (var orion = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var swis = orion.OpenSubKey(subKey, false))
            {
                var dirSave = swis?.GetValue(dirSaveKey)?.ToString();

                if (string.IsNullOrWhiteSpace(dirSave))
                {
                    throw new EmptySaveFolderException();
                }

                // CreateDirectory does nothing if the folder already exists, so callers may call
                // this method on every request.
                Directory.CreateDirectory(dirSave);
                return dirSave;
            }
        }

        private long GetFreeDiskSpace()
        {
            try
            {
                var dirSave = GetOrCreateSaveFolder();
                var driveName = Path.GetPathRoot(dirSave);
                // Path.GetPathRoot("D:\Diag") gives "D:\", which matches DriveInfo.Name
                // case-insensitively. A root that matches no local drive falls through to -1.
                var drive = DriveInfo.GetDrives().FirstOrDefault(d => d.Name.Equals(driveName, StringComparison.InvariantCultureIgnoreCase));
                if(drive != null && drive.IsReady)
                {
                    // Converts bytes to whole megabytes. For example, 5,368,709,120 bytes / 1024 /
                    // 1024 = 5120 MB.
                    return drive.TotalFreeSpace / 1024 / 1024;
                }
            }
            catch (Exception ex)
            {
                log.Error("Cannot retrieve free disk space information.", ex);
            }
            return -1;
        }

        /// <summary>
        /// Logs the message without an exception and returns it as the response body with the given
        /// status.
        /// </summary>
        private HttpResponseMessage ErrorResponse(string message, HttpStatusCode statusCode)
        {
            log.Error(message);
            return Request.CreateResponse(statusCode, message);
        }

        /// <summary>
        /// The exception goes only to the log. The client receives just the message, always with
        /// status 500.
        /// </summary>
        private HttpResponseMessage ExceptionResponse(string message, Exception ex)
        {
            log.Error(message, ex);
            return Request.CreateResponse(HttpStatusCode.InternalServerError, message);
        }
    }
}
