/*
 * Saves preflight, upgrade-path and error reports to a path given by the client, and records each
 * export as an OIP event. Every endpoint validates the posted ReportProperties and returns 400,
 * with the request echoed back, when a required field is blank. Otherwise it hands a save action
 * to SaveReport, which runs the action, sends the event and returns 200 with the request.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.Models;
using ValteMex.Administration.Installer.Reports;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installer/reports")]
    public class ReportsController : BaseApiController
    {
        private readonly IReportSaver reportSaver;
        private readonly IOipHandler oipHandler;

        public ReportsController(IReportSaver reportSaver, IOipHandler oipHandler, IHttpResponseAdapter httpResponseAdapter) : base(httpResponseAdapter)
        {
            Require.NotNull(reportSaver, nameof(reportSaver));
            Require.NotNull(oipHandler, nameof(oipHandler));

            this.reportSaver = reportSaver;
            this.oipHandler = oipHandler;
        }

        [HttpPost, Route("preflightReport")]
        public HttpResponseMessage SavePreflightReport(ReportProperties request)
        {
            return HandleExecution(() =>
            {
                // A preflight report needs both Path and HeaderTitlePart; values made only of
                // whitespace count as missing.
                if (String.IsNullOrWhiteSpace(request.Path) || String.IsNullOrWhiteSpace(request.HeaderTitlePart))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest, request);
                }

                return SaveReport(request, r =>
                {
                    // The confirmations carried in the request are passed on together with the
                    // path and the title part.
                    reportSaver.SavePreflightReport(r.Path, r.HeaderTitlePart, r.confirmations);
                });
            });
        }        
        
        [HttpPost, Route("upgradePathReport")]
        public HttpResponseMessage SaveUpgradePathReport(ReportProperties request)
        {
            return HandleExecution(() =>
            {
                // Only Path is required for this report type.
                if (String.IsNullOrWhiteSpace(request.Path))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest, request);
                }

                return SaveReport(request, r =>
                {
                    reportSaver.SaveUpgradePathReport(r.Path);
                });
            });
        }        
        
        [HttpPost, Route("errorReport")]
        public HttpResponseMessage SaveErrorReport(ReportProperties request)
        {
            return HandleExecution(() =>
            {
                if (string.IsNullOrWhiteSpace(request.Path))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest, request);
                }

                return SaveReport(request, r =>
                {
                    reportSaver.SaveErrorReport(r.Path);
                });
            });
        }

        /// <summary>
        /// The save action runs first. If it throws, no event is sent and no 200 is returned. The
        /// same PreFlightCheckExported message, formatted with the path, is sent for all three
        /// report types.
        /// </summary>
        HttpResponseMessage SaveReport(ReportProperties request, Action<ReportProperties> reportSaveAction) 
        {
            reportSaveAction(request);
            oipHandler.SendEvent("ActiveDiagnosticsResultsPage", string.Format(OipStrings.PreFlightCheckExported, request.Path), true, false);
            return Request.CreateResponse(HttpStatusCode.OK, request);
        }
    }
}
