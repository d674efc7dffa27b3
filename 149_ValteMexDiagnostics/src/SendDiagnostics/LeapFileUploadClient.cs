/*
 * Uploads local files to a remote drop-box web service by replaying a browser form sequence with
 * HttpWebRequest. UploadFiles runs four steps in fixed order: a session-opening GET, a form post
 * of the support address, a form post of the client's contact data and message from
 * LeapFileSettings, and one multipart post of all files. It returns the first status that is not
 * Success. Every request comes from one helper that attaches the same CookieContainer, so cookies
 * from earlier responses go out with later requests. The file post reports progress, can be paused
 * by an optional event, and asks subscribers before each chunk whether to cancel.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using ValteMex.Diagnostics.Extensions;
using ValteMex.Diagnostics.SendDiagnostics;
using ValteMex.Pluggability.IoC;
using HttpUtility = System.Web.HttpUtility;

namespace ValteMex.Diagnostics.SendDiagnostics
{
    public class LeapFileUploadClient : IUploadClient
    {
        /// <summary>
        /// Optional gate waited on before each file chunk is sent; while it is reset the upload
        /// blocks, and null, as passed by the one-argument constructor, disables pausing.
        /// </summary>
        private readonly ManualResetEventSlim _pauseEventSlim;
        /// <summary>
        /// Form fields for the first post: the support address goes in userid, alongside
        /// Submit=Start.
        /// </summary>
        private const string SwEmailSubmitUserIdInputKey = "userid";
        private const string SwEmailSubmitInputNameKey = "Submit";
        private const string SwEmailSubmitInputValue = "Start";
        /// <summary>
        /// Form fields for the user-data post; ruri is always sent with the fixed page value below.
        /// </summary>
        private const string SwUserDataSubmitNameInputKey = "name";
        private const string SwUserDataSubmitEmailInputKey = "email";
        private const string SwUserDataSubmitConfEmailInputKey = "confEmail";
        private const string SwUserDataSubmitDescriptionInputKey = "description";
        private const string SwUserDataSubmitMsgInputKey = "msg";
        private const string SwUserDataSubmitDeliveryNotificationInputKey = "delivNotif";
        private const string SwUserDataSubmitRuriInputKey = "ruri";
        private const string SwUserDataSubmitRuriInputValue = "Regular.jsp";
        /// <summary>
        /// Multipart field names are numbered by the file's index in the array, so the first file
        /// is sent as file0 and the second as file1.
        /// </summary>
        private const string SwUploadFileInputNameTemplate = "file{0}";
        /// <summary>
        /// Separator between multipart parts; every delimiter in PostFiles is built from it, and by
        /// the multipart format it must not occur inside any part's content.
        /// </summary>
        private const string SwUploadFileBoundaryTemplate = "----WebKitFormBoundary7MA4YWxkTrZu0gW";

        /// <summary>
        /// Timeout in milliseconds, applied only to the file post; the three earlier requests keep
        /// the HttpWebRequest default.
        /// </summary>
        private const int LeapUploadTimeout = 100000;

        /// <summary>
        /// Endpoints in call order: the session-opening GET, then the address, user-data and file
        /// posts.
        /// </summary>
        private static string InitialUrlAddress => @"http://support-drop.example";
        private static string SwEmailSubmitUrlAddress => @"https://exchange.leapfile.com/fts/drop/custom/upload/drop.do?CMD=1&ba=DROP_BOX_ID_PLACEHOLDER";
        private static string SwUserDataSubmitUrlAddress => @"https://exchange.leapfile.com/fts/drop/custom/upload/drop.do?CMD=3";
        private static string SwUploadFileUrlAddress => @"https://exchange.leapfile.com/fts/drop/custom/upload/drop.do?CMD=4&transferId=1";
        /// <summary>
        /// Shared by every request this instance creates, so cookies set by one response are sent
        /// on the next; one instance therefore carries one session.
        /// </summary>
        private readonly CookieContainer _cookieContainer;



        private static readonly ILogger Log = Installer.GetLogger<LeapFileUploadClient>();

        /// <summary>
        /// Windows URL moniker function that guesses a MIME type from a leading byte sample; the
        /// string it returns is COM-allocated and has to be released with FreeCoTaskMem.
        /// </summary>
        [DllImport("urlmon.dll", CharSet = CharSet.Auto)]
        private static extern uint FindMimeFromData(uint pBC, [MarshalAs(UnmanagedType.LPStr)] String pwzUrl, [MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, uint cbSize,
                                            [MarshalAs(UnmanagedType.LPStr)] String pwzMimeProposed, uint dwMimeFlags, out IntPtr ppwzMimeOut, uint dwReserverd);

        /// <summary>
        /// Used for the multipart delimiters and the URL-encoded form bodies, which hold only
        /// ASCII; part headers use UTF-8 instead so that non-ASCII paths are kept.
        /// </summary>
        private static readonly ASCIIEncoding AsciiEncoder = new ASCIIEncoding();

        /// <summary>
        /// Raised synchronously on the uploading thread after each written chunk, carrying an
        /// integer percentage.
        /// </summary>
        public event ProgressChangedEventHandler OnUploadProgressUpdate;
        /// <summary>
        /// Raised before each chunk; a handler that leaves Cancel set stops the upload with
        /// RequestCanceled.
        /// </summary>
        public event EventHandler<CancelEventArgs> CheckCancel;

        public LeapFileUploadClient(LeapFileSetting leapFileSetting) : this(leapFileSetting, null)
        {
        }

        public LeapFileUploadClient(LeapFileSetting leapFileSetting, ManualResetEventSlim blocker)
        {
            LeapFileSettings = leapFileSetting;
            _cookieContainer = new CookieContainer();
            _pauseEventSlim = blocker;
        }

        public LeapFileSetting LeapFileSettings { get; }

        /// <summary>
        /// Runs the full four-step sequence, including a new session, for a single path.
        /// </summary>
        public WebExceptionStatus UploadFile(string pathToFile)
        {
            Log.LogInformation($"LeapFileUploadClient::UploadFile upload of file {pathToFile} has started.");
            return UploadFiles(new[] { pathToFile });
        }

        /// <summary>
        /// Steps run strictly in order, and the first non-Success status is returned at once,
        /// skipping the rest. An empty array still runs the first three steps and then posts a body
        /// that holds only the closing delimiter.
        /// </summary>
        public WebExceptionStatus UploadFiles(string[] pathsToFiles)
        {

            Log.LogInformation($"LeapFileUploadClient::UploadFile: Upload of files has started. File count: {pathsToFiles.Length}.");

            WebExceptionStatus result = InitSession();
            if (result != WebExceptionStatus.Success)
            {
                Log.LogError($"LeapFileUploadClient::UploadFile: Could not initialize the session. WebExceptionStatus: {result}.");
                return result;
            }

            Log.LogInformation("LeapFileUploadClient::UploadFile: Session was created successfully.");

            result = PostSubmitEmailAddress();
            if (result != WebExceptionStatus.Success)
            {
                Log.LogError($"LeapFileUploadClient::UploadFile: Could not post the ValteMex support address. WebExceptionStatus: {result}.");
                return result;
            }

            Log.LogInformation("LeapFileUploadClient::UploadFile: Posted ValteMex support address successfully.");

            result = PostUserData();
            if (result != WebExceptionStatus.Success)
            {
                Log.LogError($"LeapFileUploadClient::UploadFile: Could not post user input data. WebExceptionStatus: {result}.");
                return result;
            }

            Log.LogInformation("LeapFileUploadClient::UploadFile: Posted post user input data successfully.");

            result = PostFiles(pathsToFiles);
            if (result != WebExceptionStatus.Success)
            {
                Log.LogError($"LeapFileUploadClient::UploadFile: File upload failed. WebExceptionStatus: {result}.");
            }

            Log.LogInformation($"LeapFileUploadClient::UploadFile: File upload has finished successfully.");

            return result;
        }

        private void ReportUploadProgress(int percent)
        {
            OnUploadProgressUpdate?.Invoke(this, new ProgressChangedEventArgs(percent, null));
        }

        /// <summary>
        /// All subscribers share one CancelEventArgs, so the Cancel value left after the last
        /// handler runs decides; with no subscribers the upload never cancels.
        /// </summary>
        private bool OnCheckCancel()
        {
            var handler = CheckCancel;
            if (handler != null)
            {
                var args = new CancelEventArgs();
                handler(this, args);
                return args.Cancel;
            }
            return false;
        }

        /// <summary>
        /// Sends every file in one multipart/form-data request streamed from disk. Because write
        /// buffering is off, Content-Length must be known before the request stream opens. A first
        /// pass therefore sums the exact byte count and a second pass writes the bytes. Both passes
        /// must build identical headers and see unchanged files, or the bytes written will not
        /// match the declared length.
        /// </summary>
        private WebExceptionStatus PostFiles(string[] pathsToFiles)
        {

            Log.LogInformation($"LeapFileUploadClient::PostFiles: Uploading files through leapfile. Files to upload could: {pathsToFiles.Length}.");

            // Delimiter written before every part; the closing delimiter below adds the trailing
            // -- that ends the body.
            byte[] aValteMexEmail = AsciiEncoder.GetBytes("\r\n--" + SwUploadFileBoundaryTemplate + "\r\n");
            byte[] aEnd = AsciiEncoder.GetBytes("\r\n--" + SwUploadFileBoundaryTemplate + "--\r\n");
            string contentType = @"multipart/form-data; boundary=" + SwUploadFileBoundaryTemplate;

            var req = CreateSharedSessionKeepAliveHttpWebRequest(SwUploadFileUrlAddress, "POST", contentType);
            req.Timeout = LeapUploadTimeout; // 100 seconds waiting for repsonse
            // With buffering off, large files are not held in memory, which is why ContentLength
            // has to be set explicitly below.
            req.AllowWriteStreamBuffering = false;

            // Part header: the numbered field name, the path exactly as passed used as the
            // filename, and the detected MIME type, ending with the blank line that starts the
            // part body.
            string contentBoundaryTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n" + "Content-Type: {2}\r\n" + "\r\n";
            long collectionContentLength = 0;

            Log.LogInformation($"LeapFileUploadClient::PostFiles: Calculating total request content length.");

            // Each part adds delimiter + header + file bytes. Example: files of 1000 and 500 bytes
            // with headers of H0 and H1 bytes and a delimiter of D bytes give D+H0+1000+D+H1+500.
            // This loop runs outside the try, so a missing file here throws FileNotFoundException
            // out of UploadFiles instead of returning a status.
            for (var i = 0; i < pathsToFiles.Length; i++)
            {
                Log.LogDebug($"LeapFileUploadClient::PostFiles: Calculating request length for file {pathsToFiles[i]}.");
                var mimeType = GetMimeFromFile(pathsToFiles[i]);
                Log.LogDebug($"LeapFileUploadClient::PostFiles: File {pathsToFiles[i]} has {mimeType} content type.");
                byte[] header = Encoding.UTF8.GetBytes(string.Format(contentBoundaryTemplate, string.Format(SwUploadFileInputNameTemplate, i), pathsToFiles[i], mimeType));
                Log.LogDebug($"LeapFileUploadClient::PostFiles: File {pathsToFiles[i]} has header length of {header.Length} bytes.");

                // Opened only to read the file's length; the file is opened again for the actual
                // write.
                using (FileStream fileStream = new FileStream(pathsToFiles[i], FileMode.Open, FileAccess.Read))
                {
                    collectionContentLength += aValteMexEmail.Length;
                    collectionContentLength += header.Length;
                    collectionContentLength += fileStream.Length;
                    fileStream.Close();
                }

            }

            // The closing delimiter counts toward the declared length but not toward
            // collectionContentLength, which is also the progress denominator.
            req.ContentLength = collectionContentLength + aEnd.Length;

            Log.LogInformation($"LeapFileUploadClient::PostFiles: Finished calculating request content length. Total length is {req.ContentLength} bytes.");

            try
            {

                // Leaving this using block early, as on cancellation, disposes the stream before
                // all declared bytes are written, and no response is read.
                using (Stream reqstrm = req.GetRequestStream())
                {
                    long totalBytesUploaded = 0;

                    for (int i = 0; i < pathsToFiles.Length; i++)
                    {
                        Log.LogDebug($"LeapFileUploadClient::PostFiles: File {pathsToFiles[i]} is preparing for upload.");
                        reqstrm.Write(aValteMexEmail, 0, aValteMexEmail.Length);
                        // MIME detection runs again here and must give the same result as in the
                        // sizing loop, because the header length was counted from that earlier
                        // value.
                        var mimeType = GetMimeFromFile(pathsToFiles[i]);
                        Log.LogDebug($"LeapFileUploadClient::PostFiles: File {pathsToFiles[i]} has {mimeType} content type.");
                        string contentHeader = string.Format(contentBoundaryTemplate, string.Format(SwUploadFileInputNameTemplate, i), pathsToFiles[i], mimeType);
                        byte[] header = Encoding.UTF8.GetBytes(contentHeader);

                        Log.LogDebug($"LeapFileUploadClient::PostFiles: File {pathsToFiles[i]} has header length of {header.Length} bytes.");

                        reqstrm.Write(header, 0, header.Length);

                        Log.LogDebug($"LeapFileUploadClient::PostFiles: Header for file {pathsToFiles[i]} has been written into request stream.");

                        Log.LogDebug($"LeapFileUploadClient::PostFiles: Beginning to upload file {pathsToFiles[i]}.");

                        using (FileStream fileStream = new FileStream(pathsToFiles[i], FileMode.Open, FileAccess.Read))
                        {
                            int bytesRead;
                            var buffer = new Byte[4096];

                            // Reads up to 4096 bytes per pass; Read returns 0 only at end of file,
                            // which ends the loop.
                            while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                // Pause and cancel are checked once per chunk, so a pause takes
                                // effect within one 4096-byte write, and a cancel returns before
                                // that chunk is sent.
                                _pauseEventSlim?.Wait();
                                if (OnCheckCancel())
                                {
                                    Log.LogInformation($"LeapFileUploadClient::PostFiles: File upload has been canceled on file: {pathsToFiles[i]}. Total bytes uploaded: {totalBytesUploaded}.");
                                    return WebExceptionStatus.RequestCanceled;
                                }
                                totalBytesUploaded += bytesRead;
                                reqstrm.Write(buffer, 0, bytesRead);
                                // Only file bytes are counted, against a total that also includes
                                // delimiters and headers. Example: 1,000,000 bytes sent of a
                                // 1,000,300-byte total gives 100000000/1000300 = 99.97, truncated
                                // to 99.
                                ReportUploadProgress((int)((totalBytesUploaded * 100f) / collectionContentLength));
                            }
                            fileStream.Close();

                        }

                        Log.LogDebug($"LeapFileUploadClient::PostFiles: File {pathsToFiles[i]} has finished uploading successfully.");
                    }
                    reqstrm.Write(aEnd, 0, aEnd.Length);

                    Log.LogInformation($"LeapFileUploadClient::PostFiles: All files were wrote into reuqest stream successfully.");
                }
                Log.LogDebug($"LeapFileUploadClient::PostFiles: Retrieving post-upload response (confirmation).");

                // The response body is read only for logging. Any response that does not throw
                // counts as success, because HttpWebRequest raises HTTP error statuses as a
                // WebException with ProtocolError.
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            Log.LogError("LeapFileUploadClient::PostFiles: Response stream is empty.");
                            return WebExceptionStatus.UnknownError;
                        }

                        var streamReader = new StreamReader(responseStream);
                        var sResponse = streamReader.ReadToEnd();
                        Log.LogDebug($"LeapFileUploadClient::PostFiles: Response has been retrieved successfully. Response: {sResponse}.");
                    }
                }

            }
            catch (WebException e)
            {
                // Network and HTTP failures, including timeouts, become their WebExceptionStatus;
                // any other exception, such as a file I/O error, is logged and rethrown.
                Log.LogError($"LeapFileUploadClient::PostFiles: File upload has failed with web exception. Status: {e.Status}. Error: {e}");
                return e.Status;
            }
            catch (Exception e)
            {
                Log.LogError($"LeapFileUploadClient::PostFiles: File upload has failed with exception. Error: {e}");
                throw;
            }

            Log.LogInformation("LeapFileUploadClient::PostFiles: Upload process has finished successfully.");

            return WebExceptionStatus.Success;
        }

        /// <summary>
        /// Posts the client's contact data and message as a URL-encoded form; the mail address
        /// fills both the email and the confirmation fields.
        /// </summary>
        private WebExceptionStatus PostUserData()
        {

            Log.LogInformation("LeapFileUploadClient::PostUserData: Started sending user data to LeapFiles.");

            var req = CreateSharedSessionKeepAliveHttpWebRequest(SwUserDataSubmitUrlAddress, "POST", "application/x-www-form-urlencoded");

            try
            {
                // ParseQueryString on an empty string yields a collection whose ToString
                // URL-encodes names and values into a key=value&key=value body, so ASCII is enough
                // to encode the result.
                NameValueCollection requestDataCollection = HttpUtility.ParseQueryString(string.Empty);
                requestDataCollection.Add(SwUserDataSubmitNameInputKey, LeapFileSettings.ClientName);
                requestDataCollection.Add(SwUserDataSubmitEmailInputKey, LeapFileSettings.ClientMail);
                requestDataCollection.Add(SwUserDataSubmitConfEmailInputKey, LeapFileSettings.ClientMail);
                requestDataCollection.Add(SwUserDataSubmitDescriptionInputKey, LeapFileSettings.Subject);
                requestDataCollection.Add(SwUserDataSubmitMsgInputKey, LeapFileSettings.Message);
                // Sent only when notification is requested; otherwise the field is left out rather
                // than sent empty.
                if (LeapFileSettings.NotifyDownload)
                {
                    requestDataCollection.Add(SwUserDataSubmitDeliveryNotificationInputKey, "y");
                }
                requestDataCollection.Add(SwUserDataSubmitRuriInputKey, SwUserDataSubmitRuriInputValue);
                var data = requestDataCollection.ToString();

                Log.LogDebug($"LeapFileUploadClient::PostUserData: Data to be sent: {data}.");

                var byteData = AsciiEncoder.GetBytes(data);

                Log.LogDebug($"LeapFileUploadClient::PostUserData: Preparing to write request with length of {byteData.Length} bytes.");
                
                using (Stream postDataStream = req.GetRequestStream())
                {
                    postDataStream.Write(byteData, 0, byteData.Length);
                    postDataStream.Flush();
                }
                
                Log.LogDebug($"LeapFileUploadClient::PostUserData: Wrote request successfully. Preparing to get the response.");
                
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                using (Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            Log.LogError("LeapFileUploadClient::PostUserData: Response stream is empty.");
                            return WebExceptionStatus.UnknownError;
                        }

                        var streamReader = new StreamReader(responseStream);
                        var sResponse = streamReader.ReadToEnd();
                        Log.LogDebug($"LeapFileUploadClient::PostUserData: Response has been retrieved successfully. Response: {sResponse}.");
                    }
                }
            }
            catch (WebException e)
            {
                Log.LogError($"LeapFileUploadClient::PostUserData: User data sending has failed with web exception. Status: {e.Status}. Error: {e}");
                return e.Status;
            }
            catch (Exception e)
            {
                Log.LogError($"LeapFileUploadClient::PostUserData: User data sending has failed with exception. Error: {e}");
                throw;
            }

            Log.LogInformation("LeapFileUploadClient::PostUserData: User data sending have finished successfully.");

            return WebExceptionStatus.Success;
        }


        /// <summary>
        /// Posts the support address from the settings as the form's userid with Submit=Start; it
        /// runs between the session GET and the user-data post.
        /// </summary>
        private WebExceptionStatus PostSubmitEmailAddress()
        {

            Log.LogInformation("LeapFileUploadClient::PostSubmitEmailAddress: Started sending submit address to LeapFiles.");

            var req = CreateSharedSessionKeepAliveHttpWebRequest(SwEmailSubmitUrlAddress, "POST", "application/x-www-form-urlencoded");

            try
            {
                NameValueCollection requestDataCollection = HttpUtility.ParseQueryString(string.Empty);
                requestDataCollection.Add(SwEmailSubmitUserIdInputKey, LeapFileSettings.ValteMexMail);
                requestDataCollection.Add(SwEmailSubmitInputNameKey, SwEmailSubmitInputValue);
                var data = requestDataCollection.ToString();

                Log.LogDebug($"LeapFileUploadClient::PostSubmitEmailAddress: Data to be sent: {data}.");
                
                var byteData = AsciiEncoder.GetBytes(data);

                Log.LogDebug($"LeapFileUploadClient::PostSubmitEmailAddress: Preparing to write request with length of {byteData.Length} bytes.");
                
                using (Stream postDataStream = req.GetRequestStream())
                {
                    postDataStream.Write(byteData, 0, byteData.Length);
                    postDataStream.Flush();
                }
                
                Log.LogDebug($"LeapFileUploadClient::PostSubmitEmailAddress: Wrote request successfully. Preparing to get the response.");
                
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null)
                        {
                            Log.LogError("LeapFileUploadClient::PostSubmitEmailAddress: Response stream is empty.");
                            return WebExceptionStatus.UnknownError;
                        }

                        var streamReader = new StreamReader(responseStream);
                        var sResponse = streamReader.ReadToEnd();
                        Log.LogDebug($"LeapFileUploadClient::PostSubmitEmailAddress: Response has been retrieved successfully. Response: {sResponse}.");
                    }
                }
            }
            catch (WebException e)
            {
                Log.LogError($"LeapFileUploadClient::PostSubmitEmailAddress: Submit e-mail address sending has failed with web exception. Status: {e.Status}. Error: {e}");
                return e.Status;
            }
            catch (Exception e)
            {
                Log.LogError($"LeapFileUploadClient::PostSubmitEmailAddress: Submit e-mail address sending has failed with exception. Error: {e}");
                throw;
            }

            return WebExceptionStatus.Success;
        }


        /// <summary>
        /// Opens the session with a GET whose response is disposed unread. Its effect on later
        /// steps comes through cookies that the response stores in the shared container. Any
        /// response that does not throw returns Success, whatever its status code.
        /// </summary>
        private WebExceptionStatus InitSession()
        {

            Log.LogInformation($"LeapFileUploadClient::InitSession: Initializing session to LeapFiles. URL:{InitialUrlAddress}.");

            var req = CreateSharedSessionKeepAliveHttpWebRequest(InitialUrlAddress, "GET", string.Empty);

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                    Log.LogDebug($"LeapFileUploadClient::InitSession: Response retrieved. Status: {response.StatusCode}, Description: {response.StatusDescription}.");

                    return WebExceptionStatus.Success;
                }

            }
            catch (WebException e)
            {
                Log.LogError($"LeapFileUploadClient::InitSession: Failed to initialize session to LeapFiles. URL:{InitialUrlAddress}. Status: {e.Status}. Error: {e}");
                return e.Status;
            }
            catch (Exception e)
            {
                Log.LogError($"LeapFileUploadClient::InitSession: Failed to initialize session to LeapFiles. Error: {e}");
                throw;
            }
        }

        /// <summary>
        /// Every request is built here, so all of them use keep-alive connections, the current
        /// Windows credentials, the proxy from ExtensionManager.GetProductSettings() and this
        /// instance's cookie container.
        /// </summary>
        private HttpWebRequest CreateSharedSessionKeepAliveHttpWebRequest(string url, string method, string contentType)
        {
            
            Log.LogDebug($"LeapFileUploadClient::CreateSharedSessionKeepAliveHttpWebRequest: Request creation has started. URL: {url}. Method: {method}, Content type: {contentType}.");

            HttpWebRequest req;
            try
            {
                
                req = (HttpWebRequest) WebRequest.Create(url);
                req.Method = method;
                req.KeepAlive = true;
                req.Credentials = CredentialCache.DefaultCredentials;
                // The session GET passes an empty content type.
                req.ContentType = contentType;
                req.CookieContainer = _cookieContainer;
                req.Proxy = ExtensionManager.GetProductSettings().HttpWebProxy;
            
            }
            catch (Exception e)
            {
                
                Log.LogError($"LeapFileUploadClient::CreateSharedSessionKeepAliveHttpWebRequest: Request creation has started. URL: {url}. Method: {method}, Content type: {contentType}. Error: {e}");
                throw;
            }

            Log.LogDebug($"LeapFileUploadClient::CreateSharedSessionKeepAliveHttpWebRequest: Request has been created.");

            return req;
        }



        /// <summary>
        /// Guesses a MIME type from up to the first 256 bytes of the file. A missing file throws
        /// FileNotFoundException, and an exception during native detection falls back to
        /// unknown/unknown.
        /// </summary>
        private static string GetMimeFromFile(string filename)
        {
            Log.LogDebug($"LeapFileUploadClient::GetMimeFromFile: Mime type retrieval has started. File: {filename}.");

            if (!File.Exists(filename)) throw new FileNotFoundException(filename + " not found");

            byte[] buffer = new byte[256];
            int readResult;
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                // Files shorter than 256 bytes are read in full and the rest of the buffer stays
                // zero. Example: a 40-byte file fills 40 bytes and leaves 216 zeros, while the
                // native call below is always given all 256.
                if (fs.Length >= 256)
                {
                    readResult = fs.Read(buffer, 0, 256);
                }
                else
                {
                    readResult = fs.Read(buffer, 0, (int)fs.Length);
                }

                // An empty file only logs a warning, and detection still runs on the untouched
                // buffer.
                if (readResult <= 0)
                {
                    Log.LogWarning($"LeapFileUploadClient::GetMimeFromFile: Could not read bytes from file {filename}. It may be empty.");
                }
            }

            var mimeTypePtr = IntPtr.Zero;
            try
            {
                IntPtr mimeType;
                // No URL or proposed type is supplied, so the guess rests only on the byte sample.
                FindMimeFromData(0, null, buffer, 256, null, 0, out mimeType, 0);
                mimeTypePtr = mimeType;
                var mime = Marshal.PtrToStringUni(mimeTypePtr);

                Log.LogDebug($"LeapFileUploadClient::GetMimeFromFile: Successfully retrieved mime type: {mime}. File: {filename}.");

                return mime;
            }
            catch (Exception e)
            {
                Log.LogError($"LeapFileUploadClient::GetMimeFromFile: Could not retrieve mime type for file: {filename}. Error: {e}");
                // If the Mime type could not be detected we'll just throw the unknown type at the server and hope it can handle it
                return "unknown/unknown";
            }
            finally
            {
                // The native string is released after it has been copied into a managed string, on
                // both the success and the failure path.
                if (mimeTypePtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(mimeTypePtr);
                }
            }
        }
    }
}
