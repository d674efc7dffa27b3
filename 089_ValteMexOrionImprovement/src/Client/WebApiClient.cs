/*
 * Thin HTTP helper built on WebClient and HttpWebRequest. Get downloads a URL as UTF-8 text and
 * can deserialize the JSON into T. Post serializes an object to JSON, sends it and deserializes
 * the reply. Every text response has its NUL characters removed before it is returned or parsed.
 * PostZipFile streams a file as the body of a POST and reports the outcome as a boolean instead of
 * throwing.
 */
using System;
using System.Net;
using System.Net.Cache;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using ValteMex.Logging;

namespace ValteMex.OrionImprovement.Client
{
    public class WebApiClient
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Caching is bypassed by default so each call goes to the server; callers can pass another
        /// HttpRequestCacheLevel. Network and JSON errors propagate to the caller.
        /// </summary>
        public T Get<T>(string url, HttpRequestCacheLevel cache = HttpRequestCacheLevel.BypassCache)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));

            var serializer = new JavaScriptSerializer();
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.CachePolicy = new HttpRequestCachePolicy(cache);
                string response = client.DownloadString(url).Replace("\0", string.Empty);
                return serializer.Deserialize<T>(response);
            }
        }

        public string Get(string url, HttpRequestCacheLevel cache = HttpRequestCacheLevel.BypassCache)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));

            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.CachePolicy = new HttpRequestCachePolicy(cache);
                var response = client.DownloadString(url).Replace("\0", string.Empty);
                return response;
            }
        }

        public T Post<T>(string url, object argument)
        {
            // MaxJsonLength is raised to int.MaxValue so large request and response bodies are not
            // rejected by the serializer's default length limit.
            var serializer = new JavaScriptSerializer()
            {
                MaxJsonLength = int.MaxValue
            };
            var requestStr = serializer.Serialize(argument);
            using (var client = new WebClient())
            {
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                client.Encoding = Encoding.UTF8;
                var response = client.UploadString(url, requestStr).Replace("\0", string.Empty);
                return serializer.Deserialize<T>(response);
            }
        }

        public bool PostZipFile(string url, string filePath)
        {
            var request = CreateUploadRequest(filePath, url);
            // Returns false without sending anything when the request could not be built.
            return (request != null) && SendRequest(request);
        }

        /// <summary>
        /// Success means only that GetResponse returned without throwing. HTTP error statuses raise
        /// WebException and give false, and any other exception is swallowed. The response from
        /// either path is closed in finally to release the connection.
        /// </summary>
        private static bool SendRequest(HttpWebRequest request)
        {
            var result = false;
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
                result = true;
            }
            catch (WebException e)
            {
                // e.Response can be null, for example when no connection was made; it is kept only
                // so finally can close it.
                response = (HttpWebResponse)e.Response;
            }
            catch
            {
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            return result;
        }

        private static void CopyStream(Stream input, Stream output)
        {
            // Copies in 32 KB chunks until Read returns zero at the end of the stream.
            var buffer = new byte[32 * 1024];
            while (true)
            {
                var read = input.Read(buffer, 0, buffer.Length);
                if (read <= 0) break;
                output.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Parameters are file then url, the reverse order of PostZipFile. Any failure while
        /// building the request or writing the body is logged at Info and results in null.
        /// </summary>
        private static HttpWebRequest CreateUploadRequest(string file, string url)
        {
            HttpWebRequest webRequest = null;
            try
            {
                webRequest = CreateUploadRequestImpl(file, url);
            }
            catch (Exception ex)
            {
                log.Info("Failed to create request for file upload", ex);
                if (webRequest != null)
                {
                    webRequest.Abort();
                    webRequest = null;
                }
            }
            return webRequest;
        }

        private static HttpWebRequest CreateUploadRequestImpl(string file, string url)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            // The executing assembly's version is appended directly to the product text, with no
            // separator.
            webRequest.UserAgent = $"ValteMexOrionInstaller{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version}";
            webRequest.Method = "POST";
            webRequest.ContentType = "application/zipnet4";
            // ContentLength is set before GetRequestStream and is taken from the file's size on
            // disk; HttpWebRequest expects exactly that many bytes to be written.
            webRequest.ContentLength = new FileInfo(file).Length;
            // Disposing the request stream completes the body; the response is read later in
            // SendRequest.
            using (var requestStream = webRequest.GetRequestStream())
            {
                using (var fileStream = File.OpenRead(file))
                {
                    CopyStream(fileStream, requestStream);
                }
            }
            return webRequest;
        }
    }
}
