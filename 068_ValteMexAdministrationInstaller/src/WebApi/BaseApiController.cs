/*
 * Base for the installer's API controllers, which route each action body and the current request
 * through one shared response adapter. HandleExecution hands the adapter a synchronous function.
 * The async variant wraps an awaited body so the same synchronous adapter can run it. The
 * remaining helpers build 200 or 202 responses from the current request.
 */
namespace ValteMex.Administration.Installer.WebApi
{
    using System;
    using System.Net.Http;
    using System.Web.Http;

    using ValteMex.Administration.Installer.ErrorHandler;
    using ValteMex.Administration.Contract.Utils;
    using System.Net;

    public abstract class BaseApiController : ApiController
    {
        private readonly IHttpResponseAdapter httpResponseAdapter;

        protected BaseApiController(IHttpResponseAdapter httpResponseAdapter)
        {
            // Null check without a parameter name, unlike the derived controllers' checks.
            Require.NotNull(httpResponseAdapter);

            this.httpResponseAdapter = httpResponseAdapter;
        }

        protected HttpResponseMessage HandleExecution(Func<HttpResponseMessage> function)
        {
            return this.httpResponseAdapter.ExecuteFunction(function, this.Request);
        }

        /// <summary>
        /// The asynchronous form of <see cref="HandleExecution"/>: the awaited body runs through the
        /// same adapter, so its failures get the same error responses.
        /// </summary>
        protected System.Threading.Tasks.Task<HttpResponseMessage> HandleExecutionAsync(Func<System.Threading.Tasks.Task<HttpResponseMessage>> function)
        {
            // Read on the calling thread before Task.Run, so the adapter gets the request object
            // of this call rather than reading the controller property from a pool thread.
            var request = this.Request;
            // The body is awaited by blocking inside a pool task, because the adapter only takes a
            // synchronous function. GetAwaiter().GetResult() rethrows the body's own exception
            // rather than an AggregateException, so the adapter sees the original failure.
            return System.Threading.Tasks.Task.Run(
                () => this.httpResponseAdapter.ExecuteFunction(() => function().GetAwaiter().GetResult(), request));
        }

        protected HttpResponseMessage OkResponse()
        {
            return this.Request.CreateResponse(HttpStatusCode.OK);
        }

        protected HttpResponseMessage AcceptedResponse()
        {
            return this.Request.CreateResponse(HttpStatusCode.Accepted);
        }

        protected HttpResponseMessage OkResponse<T>(T value)
        {
            return this.Request.CreateResponse(HttpStatusCode.OK, value);
        }
    }
}
