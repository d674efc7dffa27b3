/*
 * Asks a remote HTTP service whether opt-in should default to on, and turns any failure, timeout
 * or unreadable answer into false. GetDefaultOptIn builds a GET request and chains two
 * continuations: one ends the response, the other reads at most MaxResponseLength characters of
 * UTF-8 text. It then waits on both tasks until the timeout. The text is parsed as a plain boolean
 * first and then as XML under several namespaces. The continuations that run on a fault log the
 * exception and mark it handled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ValteMex.Logging;

namespace ValteMex.OrionImprovement.Client
{
    public class GeoLocationClient : IGeoLocationClient
    {
        static readonly Log log = new Log();

        /// <summary>
        /// A null value means the request's own default timeout is used. Zero and negative values
        /// are replaced by null at call time.
        /// </summary>
        public readonly TimeSpan? Timeout;
        public readonly Uri Address = new Uri("https://api.valtemex.example/v1/location?checkForOptIn=true");
        public readonly int MaxResponseLength = 1024;

        /// <summary>
        /// A null address keeps the default from the field initializer.
        /// </summary>
        public GeoLocationClient(Uri address, TimeSpan? timeout)
        {
            Address = address ?? Address;
            Timeout = timeout;
        }

        public GeoLocationClient() : this(null, null) { }
        
        public bool GetDefaultOptIn()
        {
            // The method works on a local copy, so replacing an invalid value leaves the readonly
            // field unchanged.
            var to = Timeout;
            HttpWebRequest request = null;
            var watch = Stopwatch.StartNew();
            try
            {
                log.DebugFormat("Requesting Location from {0}", Address);

                // A non-positive timeout is replaced by the default, so it never reaches the
                // request or WaitAll.
                if (to != null && to <= TimeSpan.Zero)
                {
                    log.WarnFormat("Timeout has to be greater than Zero. Reverting to default.");
                    to = null;
                }

                request = CreateWebRequest(Address, to);
                // When no timeout was given, the wait uses the request's own timeout, so both
                // limits match.
                to = to ?? TimeSpan.FromMilliseconds(request.Timeout);

                log.DebugFormat("Service Request Timeout is {0}", to);

                var requestTask = Task.Factory.FromAsync(
                    request.BeginGetResponse,
                    EndGetResponse,
                    request);

                // This continuation runs only when the request task faults; it is not among the
                // awaited tasks.
                requestTask.ContinueWith(
                    BeginGetResponseFaulted,
                    TaskContinuationOptions.AttachedToParent |
                    TaskContinuationOptions.NotOnRanToCompletion |
                    TaskContinuationOptions.NotOnCanceled |
                    TaskContinuationOptions.ExecuteSynchronously);


                // The body is read only after a successful fetch. If requestTask faults, this
                // continuation is canceled instead, and WaitAll then throws into the catch block.
                var responseTask = requestTask.ContinueWith(
                    GetResponseAsString,
                    TaskContinuationOptions.OnlyOnRanToCompletion);

                responseTask.ContinueWith(
                    GetResponseAsStringFaulted,
                    TaskContinuationOptions.AttachedToParent |
                    TaskContinuationOptions.NotOnRanToCompletion |
                    TaskContinuationOptions.NotOnCanceled |
                    TaskContinuationOptions.ExecuteSynchronously);

                log.Debug("Waiting for Service Request/Response Tasks");

                // WaitAll throws if either task faulted or was canceled. A return value of false
                // means the timeout passed while a task was still running.
                var completed = Task.WaitAll(new Task[] { requestTask, responseTask }, to.Value);

                if (completed)
                {
                    // The result is null when EndGetResponse swallowed an error, and
                    // ParseServiceResponse turns null into false.
                    return ParseServiceResponse(responseTask.Result, watch);
                }

                log.WarnFormat("Service Request Timed out after {0}.", watch.Elapsed);

                // Clearing the reference means the abort step below runs only after an exception
                // reached the catch block, not after a timeout.
                request = null;
            }
            catch (Exception e)
            {
                log.ErrorFormat("Service error after {0}. {1}", watch.Elapsed, e);
            }

            if (request != null)
            {
                log.WarnFormat("Aborting Service Request after {0}", watch.Elapsed);

                try
                {
                    request.Abort();
                }
                catch (Exception e)
                {
                    log.WarnFormat("Aborting Service Request failed. {0}", e);
                }
            }

            return false;
        }

        /// <summary>
        /// Tries four readings in order and returns the first that succeeds: a plain bool.TryParse
        /// (case-insensitive, so "True" works), then a bool serialized as XML under the service
        /// namespace, then under the serialization namespace, then with no namespace. Each failure
        /// is added to msg, which is logged once before the method returns false.
        /// </summary>
        static bool ParseServiceResponse(string value, Stopwatch watch)
        {
            if (string.IsNullOrEmpty(value))
            {
                log.WarnFormat("Service responded in {0}; returning '{1}'.", watch.Elapsed, false);
                return false;
            }

            bool result;


            if (bool.TryParse(value, out result))
            {
                log.DebugFormat("Service responded '{0}' in {1}.", result, watch.Elapsed);
                return result;
            }

            var msg = new StringBuilder().AppendLine();

            try
            {
                // Each attempt needs a new StringReader because a failed deserialization has
                // already consumed the previous reader.
                using (var reader = new StringReader(value))
                {
                    // XmlSerializer for bool expects a root element named boolean in the given
                    // namespace, whose text is true or false.
                    var swi = new XmlSerializer(
                        typeof(bool),
                        "http://api.valtemex.example/LocationService");

                    result = (bool)swi.Deserialize(reader);
                }

                log.DebugFormat("Service responded SWI '{0}' in {1}.", result, watch.Elapsed);
                return result;

            }
            catch (Exception e)
            {
                var errMsg = String.Format("Service response failed to Deserialize as SWI XML: {0}", e);
                msg.AppendLine(errMsg);
            }

            try
            {
                using (var reader = new StringReader(value))
                {
                    var webApi = new XmlSerializer(
                        typeof(bool),
                        "http://schemas.microsoft.com/2003/10/Serialization/");

                    result = (bool)webApi.Deserialize(reader);
                }

                log.DebugFormat("Service responded WebAPI '{0}' in {1}.", result, watch.Elapsed);
                return result;

            }
            catch (Exception e)
            {
                var errMsg = String.Format("Service response failed to Deserialize as WebAPI XML: {0}", e);
                msg.AppendLine(errMsg);
            }

            try
            {
                using (var reader = new StringReader(value))
                {
                    // This last attempt accepts a boolean root element that has no namespace.
                    var xml = new XmlSerializer(typeof(bool));
                    result = (bool)xml.Deserialize(reader);

                }
                log.DebugFormat("Service responded XML '{0}' in {1}.", result, watch.Elapsed);
                return result;
            }
            catch (Exception e)
            {
                var errMsg = String.Format("Service response failed to Deserialize as raw XML: {0}", e);
                msg.AppendLine(errMsg);
            }

            log.WarnFormat("Service responded in {0}; returning '{1}' => False. {2}", watch.Elapsed, value, msg);
            return false;
        }

        static HttpWebRequest CreateWebRequest(Uri uri, TimeSpan? timeout)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);

            if (timeout != null)
            {
                // TotalMilliseconds is truncated to int, so 2.5 seconds becomes 2500.
                request.Timeout = (int)timeout.Value.TotalMilliseconds;
            }

            // The machine's configured system proxy is used for this request.
            request.Proxy = WebRequest.GetSystemWebProxy();
            request.Method = "GET";

            return request;
        }

        /// <summary>
        /// Any exception from EndGetResponse, for example a WebException for an error status, is
        /// logged and swallowed. The request task then completes with a null response instead of
        /// faulting.
        /// </summary>
        static WebResponse EndGetResponse(IAsyncResult asyncResult)
        {
            try
            {
                log.Debug("Get Service Response Begin");

                var request = (HttpWebRequest)asyncResult.AsyncState;
                var response = request.EndGetResponse(asyncResult);

                log.Debug("Get Service Response End");

                return response;
            }
            catch (Exception e)
            {
                log.WarnFormat("Error getting Service Respose. {0}", e);
                return null;
            }
        }

        /// <summary>
        /// This is an instance method because it reads MaxResponseLength.
        /// </summary>
        string GetResponseAsString(Task<WebResponse> task)
        {
            if (task.Result == null)
            {
                log.Warn("Service Response is (null).");
                return null;
            }

            var response = task.Result as HttpWebResponse;

            if (response == null)
            {
                log.WarnFormat("Service Response is-a {0}", task.Result.GetType());
                log.Debug("Getting Response Stream");
            }
            else
            {
                log.DebugFormat("Getting Response Stream {0}", response.ContentType);
            }


            // A null response stream is replaced by Stream.Null, so the reader simply sees an
            // empty body.
            using (var stream = task.Result.GetResponseStream() ?? Stream.Null)
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                log.Debug("Reading Response Stream");

                var buffer = new char[MaxResponseLength];
                int len;

                // One ReadBlock fills up to MaxResponseLength characters, so text after the first
                // 1024 characters is dropped. An empty body returns string.Empty, not null.
                if ((len = reader.ReadBlock(buffer, 0, buffer.Length)) > 0)
                {
                    var result = new string(buffer, 0, len);
                    log.DebugFormat("Service Response Length read {0}", len);
                    return result;
                }

                log.Debug("Service Response is Empty");
                return string.Empty;
            }
        }

        static void GetResponseAsStringFaulted(Task<string> task)
        {
            var ae = task.Exception;

            log.ErrorFormat("Getting Service Response failed. {0}", ae);

            if (ae != null)
            {
                // A predicate that always returns true marks every inner exception as handled.
                ae.Handle(_ => true);
            }
        }

        /// <summary>
        /// This mirrors GetResponseAsStringFaulted for the request stage.
        /// </summary>
        static void BeginGetResponseFaulted(Task<WebResponse> task)
        {
            var ae = task.Exception;

            log.ErrorFormat("Begin Service Request failed. {0}", ae);

            if (ae != null)
            {
                ae.Handle(_ => true);
            }
        }
    }
}
