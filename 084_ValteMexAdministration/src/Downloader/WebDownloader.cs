/*
 * Downloads one HTTP resource into a local file, retrying failed attempts and resuming from the
 * bytes already received. DownloadFile validates the arguments, may redirect the URL, creates the
 * target directory and starts DownloadFileAsync. That method opens the destination file and stores
 * a single WebDownloadState in the `state` field, then hands control to GetResponseAsync.
 * GetResponseAsync reads the response in pooled buffers through ReadCallbackAsync, and
 * WriteCallbackAsync writes each buffer to the file. Every failure path ends in Retry, which
 * builds a new request and re-enters GetDownloadResponse, so retries run as nested awaits over the
 * same state object.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.Downloader
{
	public class WebDownloader : IWebDownloader
	{
		/// <summary>
		/// Fallback read-buffer size, also used as the FileStream buffer and as the cap for the
		/// socket receive buffer.
		/// </summary>
		private const int BUFFER_SIZE = 64 * 1024; // 64KB

		/// <summary>
		/// The one download this instance runs. Cancel and Dispose act on it, and DownloadFileAsync
		/// refuses to start while it is set.
		/// </summary>
		private WebDownloadState state;

		private readonly ILogger logger;
		private readonly IRequestFactory requestFactory;
		private readonly IOptions options;
		private readonly IInstallerPathsProvider pathsProvider;
		/// <summary>
		/// When true, full cookie text goes into debug logs. Otherwise only the cookie name is
		/// logged.
		/// </summary>
		private readonly bool displayAuthCookie = false;
		/// <summary>
		/// Size of each buffer rented per read. It is always a multiple of 4096 between 4 KB and 1
		/// MB.
		/// </summary>
		private readonly int downloadBufferSize;

		/// <summary>
		/// Starts with an empty handler so ReadCallbackAsync can raise it without a null check.
		/// </summary>
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged = (e, i) => { };

		public WebDownloader(
			Func<Type, ILogger> loggerFactory, IRequestFactory requestFactory,
			IOptions options, IInstallerPathsProvider pathsProvider)
		{
			Require.NotNull(loggerFactory, nameof(loggerFactory));
			Require.NotNull(requestFactory, nameof(requestFactory));
			Require.NotNull(options, nameof(options));
			Require.NotNull(pathsProvider, nameof(pathsProvider));

			logger = loggerFactory(GetType());
			this.requestFactory = requestFactory;
			this.options = options;
			this.pathsProvider = pathsProvider;

			// Only a parsable "true" enables this. A missing or malformed setting leaves it false.
			displayAuthCookie = bool.TryParse(ConfigurationManager.AppSettings["DisplayAuthCookie"], out bool display) && display;
			// Out-of-range or unparsable values fall back to 64 KB, and accepted values are
			// rounded down to a 4 KB multiple. For example, 10000 becomes 8192, while 2048 or
			// 2000000 become 65536.
			downloadBufferSize = int.TryParse(ConfigurationManager.AppSettings["DownloadBufferSize"], out int dbs) && dbs >= 4 * 1024 && dbs <= 1024 * 1024
				? dbs / 4096 * 4096
				: BUFFER_SIZE;
		}

		public Task<ProgressStatus> DownloadFile(Uri url, string destination)
		{
			return DownloadFile(new DownloaderArguments(url, destination));
		}

		public Task<ProgressStatus> DownloadFile(DownloaderArguments arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException(nameof(arguments));
			}

			// Both values are checked before any directory is created or any request is made.
			var url = arguments.Url ?? throw new ArgumentException("Url is null", nameof(arguments));
			var destination = arguments.Destination ?? throw new ArgumentException("Destination is null", nameof(arguments));

			// When the TryFormatUri extension yields a URI from options.BitsURI, that URI replaces
			// the requested one for the whole download, retries included.
			if (url.TryFormatUri(options.BitsURI, out Uri redirectedURI))
			{
				url = redirectedURI;
			}

			// Must run before the FileStream is opened in DownloadFileAsync, which would fail on a
			// missing directory.
			EnsureDestinationDirectoryExists(destination);

			logger.Debug($"Web Download initiated, {url}");

			// If the thread doesn't have a Synchronization Context (e.g. has neither tasks nor foreground with dispatcher)
			var downloadTask = SynchronizationContext.Current == null && TaskScheduler.Current == TaskScheduler.Default
				? DownloadFileAsync(url, destination, arguments)
				: Task.Run(() => DownloadFileAsync(url, destination, arguments));

			logger.Debug($"Web Download await result: {url}");
			// arguments.Complete receives the finished download task and returns another task.
			// Unwrap flattens the result so the caller sees that inner task's outcome.
			return downloadTask.ContinueWith(arguments.Complete).Unwrap();
		}

		private async Task<ProgressStatus> DownloadFileAsync(Uri url, string destination, DownloaderArguments arguments)
		{
			logger.Debug($"Download state task starting, {url}");

			// Any earlier download on this instance, finished or not, leaves this field set and
			// makes this call throw.
			var localState = this.state;
			if (localState != null)
			{
				throw new InvalidOperationException("Download in progress" + localState.Arguments.Url);
			}

			// FileMode.Create truncates an existing file at the destination. Only one writer is
			// allowed while the download runs.
			var request = this.CreateWebRequest(url, arguments);
			using (var destinationStream = CreateDestinationStream(destination))
			{
				// The state object is shared by every attempt. Retries starts the retry budget at
				// 3, and Writes tracks write tasks still pending by chunk number.
				localState = this.state = new WebDownloadState
				{
					Arguments = arguments,
					Exceptions = new ConcurrentQueue<Exception>(),
					Url = url,
					Destination = destination,
					DestinationStream = destinationStream,
					Instance = this,
					Retries = 3,
					WebRequest = request,
					DownloadStarted = DateTime.UtcNow,
					Writes = new ConcurrentDictionary<long, Task>()
				};

				var requestState = localState;
				var status = await GetDownloadResponse(requestState).ConfigureAwait(false);

				// Runs inside the using block so no pending write touches a disposed stream. After
				// a normal response it returns at once when Writes is empty.
				await WaitForWritersBeforeClose(requestState, true).ConfigureAwait(false);

				logger.DebugFormat("Download wait for response {0}, {1}", status, url);
				return status;
			}
		}

		private static FileStream CreateDestinationStream(string destination)
		{
			return new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None, BUFFER_SIZE, FileOptions.Asynchronous);
		}

		/// <summary>
		/// Write failures are only logged here. They were already recorded as a CriticalFailure by
		/// WriteCallbackAsync.
		/// </summary>
		private async Task WaitForWritersBeforeClose(WebDownloadState requestState, bool afterResponse)
		{
			if (afterResponse && requestState.Writes.IsEmpty)
			{
				return;
			}

			logger.Debug($"Download before wait for writers, {requestState.Url}");

			try
			{
				await Task.WhenAll(requestState.Writes.Values).ConfigureAwait(false);
				logger.Debug($"Download wait for writers finished, {requestState.Url}");
			}
			catch (Exception ex)
			{
				logger.ErrorFormat("Download wait for writers failed, {0} {1}", requestState.Url, ex);
			}
		}

		/// <summary>
		/// Funnels any exception that escapes GetResponseAsync into the same retry path.
		/// </summary>
		private async Task<ProgressStatus> GetDownloadResponse(WebDownloadState requestState)
		{
			var getResponseTask = GetResponseAsync(requestState);

			try
			{
				logger.Debug($"Download before wait for response, {requestState.Url}");
				return await getResponseTask.ConfigureAwait(false);
			}
			catch (Exception error)
			{
				return await Retry(requestState, error).ConfigureAwait(false);
			}
		}

		private HttpWebRequest CreateWebRequest(Uri url, DownloaderArguments arguments)
		{
			var webRequest = requestFactory.CreateRequest(url);

			if (arguments.DisableProxy)
			{
				// A WebProxy with no address makes the request connect directly, bypassing any
				// default proxy.
				webRequest.Proxy = new WebProxy();
			}

			// Called again for every retry, so each new request gets the cookies and buffer
			// settings again.
			SetAuthentication(url, webRequest, arguments);
			SetRequestConnectionParameters(webRequest);

			return webRequest;
		}

		private void SetRequestConnectionParameters(HttpWebRequest webRequest)
		{
			try
			{
				var sp = webRequest.ServicePoint;
				if (sp != null)
				{
					// DefaultMaximumErrorResponseLength is measured in kilobytes, so the default
					// of 64 gives 65536 bytes. The buffer is only ever raised, never lowered.
					int responseBufferSize = HttpWebRequest.DefaultMaximumErrorResponseLength * 1024;
					int recomendedBufferSize = Math.Min(BUFFER_SIZE, responseBufferSize); // 64 KB
					if (sp.ReceiveBufferSize < recomendedBufferSize)
					{
						sp.ReceiveBufferSize = recomendedBufferSize;
						logger.DebugFormat("ReceiveBufferSize set to {0}", recomendedBufferSize);
					}
				}
			}
			catch (Exception ex)
			{
				logger.WarnFormat("Cannot set Connection parameters. {0}", ex);
			}
		}

		/// <summary>
		/// Copies each argument cookie onto the request, with Domain forced to the request host.
		/// Null or nameless cookies are skipped. Expired cookies are still added and only logged
		/// differently. An exception stops the remaining cookies and is logged as a warning.
		/// </summary>
		private void SetAuthentication(Uri url, HttpWebRequest request, DownloaderArguments arguments)
		{
			try
			{
				var dateNow = DateTime.Now;
				var host = url.Host;
				// Keeps a container the request factory may already have set, so its cookies are
				// not lost.
				var c = request.CookieContainer = request.CookieContainer ?? new CookieContainer();
				foreach (var cookie in arguments.Cookies)
				{
					if (cookie != null && cookie.Name.Length > 0)
					{
						var newCookie = new Cookie(cookie.Name, cookie.Value)
						{
							HttpOnly = cookie.HttpOnly,
							Expires = cookie.Expires,
							Domain = host
						};

						var cookieValue = displayAuthCookie ? newCookie.ToString() : "";

						if (cookie.Expires > dateNow)
							logger.DebugFormat("Auth Cookie {0} set {1}", cookie.Name, cookieValue);
						else
							logger.DebugFormat("Auth Cookie {0} expired {1} {2}", cookie.Name, cookie.Expires, cookieValue);


						c.Add(newCookie);
					}
				}
			}
			catch (Exception ex)
			{
				logger.WarnFormat("Cannot set Auth Cookie. {0}", ex);
			}
		}

		/// <summary>
		/// Only raises a flag. ReadCallbackAsync checks it before its next read, so a read already
		/// in flight still completes.
		/// </summary>
		public void Cancel()
		{
			if (state != null)
			{
				state.Cancel = true;
			}
		}

		/// <summary>
		/// Cancels the current download and disposes its destination stream through an empty using
		/// block.
		/// </summary>
		public void Dispose()
		{
			var localState = state;
			if (localState != null)
			{
				localState.Cancel = true;
				using (localState.DestinationStream)
				{ }
			}
		}

		private async Task<ProgressStatus> GetResponseAsync(WebDownloadState requestState)
		{
			try
			{
				var status = ProgressStatus.Running;
				using (var response = await requestState.WebRequest.GetResponseAsync().ConfigureAwait(false))
				{
					// Taken only from the first response. On a resumed Range response,
					// ContentLength covers just the remainder, so keeping the first value
					// preserves the full size. SetLength preallocates the file.
					if (requestState.ContentLength == 0)
					{
						requestState.ContentLength = response.ContentLength;
						requestState.DestinationStream.SetLength(requestState.ContentLength);
					}

					using (var responseStream = response.GetResponseStream())
					{
						if (responseStream == null)
							throw new InvalidOperationException("Response Stream is null or empty.");

						// Each chunk uses a fresh state object and a freshly rented buffer. The
						// incremented TaskCounter gives each write a unique key in Writes.
						while (status == ProgressStatus.Running)
						{
							//use a new object as parameter to async function, not a shared or disposable object
							status = await this.ReadCallbackAsync(new WebDownloadAsync
							{
								State = requestState,
								Bytes = ArrayPool<byte>.Shared.Rent(this.downloadBufferSize),
								TaskNumber = ++requestState.TaskCounter
							}, responseStream).ConfigureAwait(false);
						}
					}

					logger.Debug("Closed response stream");
				}

				logger.Debug("Closed response object");
				return status;
			}
			catch (Exception error)
			{
				// Errors from the response or from stream reading send this attempt to Retry. Its
				// final status is returned as this call's result.
				return await this.Retry(requestState, error).ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Rebuilds the URL with an alternative file name from pathsProvider. For example, a path
		/// "/pkg/app.msi" splits into the directory "\pkg\" and the file "app.msi". The transformed
		/// name is tried first, and the old-format name is used only when the transform leaves the
		/// name unchanged. The query is copied without its '?', which UriBuilder adds back. On any
		/// error, the original URL is returned.
		/// </summary>
		private Uri GetOldFileUrl(Uri requestUrl)
		{
			try
			{
				string root = requestUrl.GetLeftPart(UriPartial.Authority);
				string path = requestUrl.GetComponents(UriComponents.Path, UriFormat.Unescaped).Replace('/', '\\');
				string fileName = Path.GetFileName(path);
				string directory = path.Substring(0, path.Length - fileName.Length);
				string oldFileName = pathsProvider.TransformIfProductTransformedAfterLicenseApplied(fileName);
				if (oldFileName == fileName)
				{
					oldFileName = pathsProvider.GetOldFormatFileName(fileName);
				}
				string oldPath = Path.Combine(directory, oldFileName).Replace('\\', '/');
				UriBuilder builder = new UriBuilder(root);
				builder.Path = oldPath;
				builder.Query = requestUrl.Query.TrimStart('?');
				return builder.Uri;
			}
			catch (Exception ex)
			{
				logger.WarnFormat("Cannot convert \"{0}\" to old-format Uri. {1}", requestUrl, ex);
				return requestUrl;
			}
		}

		// Important: use a struct as the async state parameter
		private async Task<ProgressStatus> ReadCallbackAsync(WebDownloadAsync asyncState, Stream responseStream)
		{
			// Tracks buffer ownership. Once the buffer is handed to WriteCallbackAsync, that
			// method returns it to the pool and this one must not.
			bool disposeBytes = true;
			var requestState = asyncState.State;
			try
			{
				if (requestState.Cancel)
				{
					requestState.Retries = 0; // force break retries
					logger.Debug("Download was cancelled by user.");
					return ProgressStatus.Aborted;
				}

				// A failed write is swallowed by WriteCallbackAsync, so the loop only stops here
				// on its next pass, returning Failed.
				if (requestState.CriticalFailure != null)
				{
					requestState.Retries = 0; // force break retries
					logger.ErrorFormat("Download critical failure. {0}", requestState.CriticalFailure);
					return ProgressStatus.Failed;
				}

				var bytesRead = await responseStream.ReadAsync(asyncState.Bytes, 0, asyncState.Bytes.Length).ConfigureAwait(false);

				if (bytesRead > 0)
				{
					requestState.TotalBytesRead += bytesRead;
					requestState.LastAttemptBytes += bytesRead;
					disposeBytes = false;
					try
					{
						asyncState.BytesToWrite = bytesRead;
						// Each write is keyed by its task number and removes itself once it succeeds.
						// It is awaited before the next read: a FileStream whose writes are overlapped
						// without the OS queueing them in order (Mono) would interleave them.
						await (requestState.Writes[asyncState.TaskNumber] = this.WriteCallbackAsync(asyncState)).ConfigureAwait(false);
					}
					catch
					{
						disposeBytes = true;
						throw;
					}

					ProgressChanged(null, new ProgressChangedEventArgs(requestState.Progress, 
						requestState.ContentLength, requestState.TotalBytesRead));

					return ProgressStatus.Running;
				}
				else
				{
					// A zero-byte read means the stream ended. The received total must equal the
					// first response's length. A mismatch sets Retries to 0, so Retry gives up
					// instead of requesting again.
					if (requestState.TotalBytesRead != requestState.ContentLength)
					{
						requestState.Retries = 0; // force break retries
						throw new IOException($"Content is corrupted. BytesRead {requestState.TotalBytesRead} != ContentLength {requestState.ContentLength}");
					}

					logger.Debug("Download Succeeded.");
					return ProgressStatus.Succeeded;
				}
			}
			catch (Exception ex)
			{
				if (disposeBytes)
				{
					var bytes = asyncState.Bytes;
					if (bytes != null)
					{
						asyncState.Bytes = null;
						ArrayPool<byte>.Shared.Return(bytes);
					}
				}

				// Wraps the error with the progress so far. WebResponseNotFound and
				// CannotRetryException still find the original by walking InnerException.
				if (requestState.TotalBytesRead > 0)
				{
					ex = new Exception($"Download failed, downloaded bytes: {requestState.TotalBytesRead}, time spent: {DateTime.UtcNow - requestState.DownloadStarted}", ex);
					logger.Debug($"{ex}");
				}

				logger.Debug("Error getting " + requestState.DestinationStream.Name);
				// A nested Retry runs the whole remaining download. Its final status is not
				// Running, which ends the outer read loop.
				return await Retry(requestState, ex).ConfigureAwait(false);
			}
		}

		// Important: use a struct as the async state parameter
		private async Task WriteCallbackAsync(WebDownloadAsync asyncState)
		{
			// Writes one chunk at the file's current position. Only a successful write removes
			// itself from Writes, so a failed write stays in the map for
			// WaitForWritersBeforeClose.
			var requestState = asyncState.State;
			try
			{
				await requestState.DestinationStream.WriteAsync(asyncState.Bytes, 0, asyncState.BytesToWrite).ConfigureAwait(false);

				requestState.Writes.TryRemove(asyncState.TaskNumber, out _);
			}
			catch (Exception ex)
			{
				// Zeroing Retries and setting CriticalFailure makes the next read return Failed
				// and stops Retry from starting another attempt.
				requestState.Retries = 0; // force break retries
				requestState.CriticalFailure = ex;
				requestState.Exceptions.Enqueue(ex);
				logger.ErrorFormat("Download destination write failed: {0}", ex);
			}
			finally
			{
				//Always recycle bytes as well, regardless of the download state.
				//The memory is used from the multi-threaded ArrayPool with fixed-sized arrays
				//https://docs.microsoft.com/en-us/dotnet/standard/io/memory-and-spans
				var bytes = asyncState.Bytes;
				// Runs on success and failure alike, so every buffer handed to a writer goes back
				// to the shared pool exactly once.
				if (bytes != null)
				{
					asyncState.Bytes = null;
					ArrayPool<byte>.Shared.Return(bytes);
				}
			}
		}

		private async Task<ProgressStatus> Retry(WebDownloadState requestState, Exception ex = null)
		{
			try
			{
				if (ex != null)
				{
					requestState.Exceptions.Enqueue(ex);
				}

				bool notFoundException = WebResponseNotFound(ex);
				bool cannotRetryException = CannotRetryException(ex);

				// Retries only while budget remains and no authentication error occurred, and
				// allows a 404 just once. For example, the first 404 switches to the old-format
				// URL. A second 404, now with OldFileName true, gives up.
				if (requestState.Retries > 0 && !cannotRetryException && (!requestState.OldFileName || !notFoundException))
				{
					logger.DebugFormat("Retry, attempts remaining: {0}", requestState.Retries);

					// Switching to the old-format name costs no retry and no delay.
					if (notFoundException && !requestState.OldFileName)
					{
						requestState.OldFileName = true;
						var oldFileUrl = GetOldFileUrl(requestState.Url);
						logger.InfoFormat("NotFound/404 for {0}, retry as {1}", requestState.Url, oldFileUrl);
						requestState.Url = oldFileUrl;
					}
					else
					{
						// Attempts that received data keep the budget. For example, a connection
						// dropping after 1 MB leaves Retries at 3, so progress-making attempts can
						// repeat without limit.
						if (requestState.LastAttemptBytes <= 0) // give chance to retry if not zero bytes read
						{
							requestState.Retries--;
						}

						await Task.Delay(TimeSpan.FromSeconds(options.DownloadAutoRetryDelayInSeconds)).ConfigureAwait(false);
					}

					requestState.LastAttemptBytes = 0;

					try
					{
						requestState.WebRequest = this.CreateWebRequest(requestState.Url, requestState.Arguments);
						// Asks for bytes from TotalBytesRead to the end. ContentLength stays at
						// the original total, so the final completeness check still applies.
						if (requestState.TotalBytesRead > 0)
						{
							// continue to download from break point
							requestState.WebRequest.AddRange(requestState.TotalBytesRead);
						}

						// retry download immediately
						return await this.GetDownloadResponse(requestState).ConfigureAwait(false);
					}
					catch (Exception error)
					{
						// Failure while building or sending the new request re-enters Retry, which
						// consumes budget under the same rules.
						return await this.Retry(requestState, error).ConfigureAwait(false);
					}
				}

				logger.Debug("Giving up with " + requestState.DestinationStream.Name);
				if (requestState.Exceptions != null)
				{
					foreach (var aggEx in requestState.Exceptions)
					{
						logger.WarnFormat("Aggregated exception: {0}", aggEx);
					}
				}
				// Reports Aborted rather than Failed when the user cancelled.
				return requestState.Cancel ? ProgressStatus.Aborted : ProgressStatus.Failed;
			}
			catch (Exception postFailure)
			{
				// Any error inside the retry logic itself ends the download as Failed.
				logger.DebugFormat("Download prrocess failure: {0}", postFailure);
				return ProgressStatus.Failed;
			}
		}

		/// <summary>
		/// Walks the whole InnerException chain, because ReadCallbackAsync may have wrapped the
		/// WebException.
		/// </summary>
		private static bool WebResponseNotFound(Exception exception)
		{
			while (exception != null)
			{
				if (exception is WebException webException &&
					webException.Response is HttpWebResponse httpWebResponse &&
					httpWebResponse.StatusCode == HttpStatusCode.NotFound)
				{
					return true;
				}

				exception = exception.InnerException;
			}

			return false;
		}

		/// <summary>
		/// An AuthenticationException anywhere in the chain, such as a TLS handshake failure,
		/// blocks any further retry.
		/// </summary>
		private static bool CannotRetryException(Exception exception)
		{
			while (exception != null)
			{
				if (exception is AuthenticationException)
				{
					return true;
				}

				exception = exception.InnerException;
			}

			return false;
		}

		private void EnsureDestinationDirectoryExists(string destination)
		{
			var directoryName = Path.GetDirectoryName(destination);
			// Rejects destinations without a directory part, such as a bare "file.bin" or a root
			// path.
			if (string.IsNullOrWhiteSpace(directoryName))
			{
				throw new InvalidOperationException($"Given destination '{destination}' is not valid.");
			}

			var destDir = new DirectoryInfo(directoryName);
			if (!destDir.Exists)
			{
				destDir.Create();
			}
		}
	}
}
