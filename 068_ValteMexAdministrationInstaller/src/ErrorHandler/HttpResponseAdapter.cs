/*
 * Wraps a controller function so that any exception becomes an HTTP error response instead of
 * escaping. ExecuteFunction maps each exception type to a status code and often to a translated
 * exception first. Each error goes through CreateErrorResponse, which logs it, sends a failure
 * event through oipHandler and stores it as the session's LastError. It then returns a response
 * that carries the exception as its content. The installer session is read from the store once, in
 * the constructor, and every error is recorded on that same instance.
 */
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Exceptions;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Net;
using System.Net.Http;

namespace ValteMex.Administration.Installer.ErrorHandler
{
    public class HttpResponseAdapter : IHttpResponseAdapter
    {
        private readonly ITranslator translator;
        private readonly IOipHandler oipHandler;

        private readonly IInstallationSession installationSession;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly ILogger log;

        public HttpResponseAdapter(ISessionStore sessionStore, ITranslator translator, IOipHandler oipHandler, Func<Type, ILogger> loggerFactory, IMainPollerHostNameProvider mainPollerHostNameProvider)
        {
            Require.NotNull(sessionStore, "sessionStore");
            Require.NotNull(translator, "translator");
            Require.NotNull(oipHandler, "oipHandler");
            Require.NotNull(mainPollerHostNameProvider, "mainPollerHostNameProvider");

            this.translator = translator;
            this.oipHandler = oipHandler;

            // Taken once here, so all later errors are written to this session object.
            installationSession = sessionStore.GetInstallerSession();
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            log = loggerFactory(GetType());
        }

        /// <summary>
        /// A business operation's outcome as a response: done is 200, not done (nothing to act on) 404.
        /// </summary>
        public static HttpResponseMessage FromBusinessStatus(bool succeeded)
        {
            return new HttpResponseMessage(succeeded ? HttpStatusCode.OK : HttpStatusCode.NotFound);
        }

        /// <summary>
        /// The catch clauses are tried from top to bottom, so an exception that matches an earlier
        /// clause never reaches a later one. Catalog and path failures give 404 and a missing
        /// required product gives 406. Other installer exceptions and service faults give 500, and
        /// bad credentials or security failures give 403. Anything else gives 500.
        /// </summary>
        public HttpResponseMessage ExecuteFunction(Func<HttpResponseMessage> function, HttpRequestMessage originalRequest)
        {
            try
            {
                return function();
            }
            catch (FailedToGetProductCatalogException originalException)
            {
                return CreateErrorResponse(originalRequest, HttpStatusCode.NotFound,
                    originalException.Translate(translator));
            }
            catch (FailedToCalculatePathException originalException)
            {
                return CreateErrorResponse(originalRequest, HttpStatusCode.NotFound,
                   originalException.Translate(translator));
            }
            catch (MissingRequiredProductsFromProductCatalogException originalException)
            {
                // Returned untranslated with 406, unlike the other installer exceptions here.
                return CreateErrorResponse(originalRequest, HttpStatusCode.NotAcceptable, originalException);
            }
            catch (BaseInstallerException originalException)
            {
                return CreateErrorResponse(originalRequest, HttpStatusCode.InternalServerError,
                originalException.Translate(translator));
            }
            catch (InvalidUsernameOrPasswordException originalException)
            {
                return CreateErrorResponse(originalRequest, HttpStatusCode.Forbidden, originalException.Translate(translator));
            }
            catch (FaultException originalException)
            {
                return CreateErrorResponse(originalRequest, HttpStatusCode.InternalServerError, originalException);
            }
            catch (MessageSecurityException originalException)
            {
                // Clock-skew failures are replaced by a translated time-difference exception.
                // Every other security failure becomes a version security exception that names the
                // main poller host.
                if (TimeDifferenceSecurityException.IsTimeException(originalException))
                {
                    log.Error("Error verifying security for the message", originalException);
                    return CreateErrorResponse(originalRequest, HttpStatusCode.Forbidden, new TimeDifferenceSecurityException(translator));
                }
                return CreateErrorResponse(originalRequest, HttpStatusCode.Forbidden, CreateSecurityException(originalException));
            }
            catch (AggregateException originalException)
            {
                // Flatten collapses nested aggregate exceptions into one level before the response
                // is built.
                return CreateErrorResponse(originalRequest, HttpStatusCode.InternalServerError, originalException.Flatten());
            }
            catch (Exception originalException)
            {
                return CreateErrorResponse(originalRequest, HttpStatusCode.InternalServerError, originalException);
            }        
        }

        /// <summary>
        /// Resolves the main poller host name on each call, so this lookup runs only on this error
        /// path.
        /// </summary>
        private VersionSecurityException CreateSecurityException(MessageSecurityException originalException)
        {
            log.Error("Unsecured version of application was used.", originalException);
            return VersionSecurityException.CreateException(translator, mainPollerHostNameProvider.GetMainPollerHostName());
        }

        /// <summary>
        /// Logging, the failure event and storing LastError happen after ExecuteFunction has caught
        /// the error and outside its try. A throw in any of these steps therefore reaches the
        /// caller.
        /// </summary>
        private HttpResponseMessage CreateErrorResponse<T>(HttpRequestMessage request, HttpStatusCode code,
            T exception) where T : Exception
        {
            log.Error("Unexpected error occured.", exception);
            // The event text is the failure marker, a colon, and the exception message.
            oipHandler.SendEvent(OipStrings.Failure, OipStrings.Failure + ":" + exception.Message);
            installationSession.LastError = exception;
            return request.CreateResponse(code, exception);
        }



    }
}
