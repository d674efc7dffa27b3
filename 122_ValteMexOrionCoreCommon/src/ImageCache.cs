/*
 * Serves an image into the current HTTP response, either from the local web site or from a disk
 * cache of images downloaded from a remote Orion server. ResolveImagePath looks up the server by
 * ID. For a local server it maps the URL straight to a file. For a remote server it hashes the URL
 * into a cache file name, downloads the image when that file is missing or more than a day old,
 * and saves it under the cache folder. The result carries a delegate that later writes the file to
 * the response. Downloads hold a write lock and sends hold a read lock, both named by the cache
 * file name, so a refresh cannot overwrite a file that is being sent.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using ValteMex.Common.Utility;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Caching;

namespace ValteMex.Orion.Core.Common
{
    using ValteMex.Orion.Core.Common.Enums;

	public static class ImageCache
    {
        /// <summary>
        /// Locks are named by the cache file name, so only requests for the same image wait on each
        /// other: refreshing writers exclude readers that are sending the file.
        /// </summary>
        private static readonly NamedReaderWriterLock ReaderWriterLock = new NamedReaderWriterLock();
        /// <summary>
        /// Shared message for both lock timeouts, the write lock while downloading and the read
        /// lock while sending.
        /// </summary>
        private const string ErrorServerTooBusy = "The server is too busy to handle incoming image request in timely fashion.";

        private static readonly string CacheFolderPath = CoreConstants.WebImageCachePath;
        /// <summary>
        /// A cached file whose last write is older than this is downloaded again. A file written 25
        /// hours ago is refreshed; one written 23 hours ago is reused.
        /// </summary>
        private static readonly TimeSpan CacheExpirationPeriod = TimeSpan.FromDays(1);
        /// <summary>
        /// Wait limits: up to 30 s for the write lock, 20 s for the download itself, and 30 s for
        /// the read lock while sending.
        /// </summary>
        private static readonly TimeSpan CacheImageTimeout = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan DownloadImageTimeout = TimeSpan.FromSeconds(20);
        private static readonly TimeSpan ReadImageTimeout = TimeSpan.FromSeconds(30);

        // as client must revalidate his cache to speed up subsequent page reload
        // this should not be too long, because of switching between orion versions, where same path can be used but different images
        private static readonly TimeSpan BrowserCacheExpirationPeriod = TimeSpan.FromHours(2);

        /// <summary>
        /// Depends on HttpContext.Current, so mapping a local image only works while a request is
        /// being handled.
        /// </summary>
        private static readonly Func<string, string> MapUrlToPath = url => HttpContext.Current.Server.MapPath(url);


        /// <summary>
        /// If image is not in cache, it will be download synchronously from server pointed by URL
        /// </summary>
        /// <returns>Result holding the file path to the stored image, or the mapped local path for a local image; errors are returned in the result</returns>
        public static ImageCacheResolveResult ResolveImagePath(int imageServerID, string imageUrl)
        {
            // Any failure, including a missing server, a bad Uri, a failed download or a lock
            // timeout, comes back as a failed result instead of being thrown.
            try
            {
                string orionWebsite;
                bool isLocal;
                GetOrionServerInfo(imageServerID, out orionWebsite, out isLocal);

                // Local server: no cache and no locking. The URL is mapped to a file of this web
                // application and sent from there.
                if (isLocal)
                {
                    string fileSystemImagePath = MapUrlToPath(imageUrl);
                    if (File.Exists(fileSystemImagePath))
                    {
                        return new ImageCacheResolveResult(
                            fileSystemImagePath,
                            true,
                            () => SendImageToResponse(fileSystemImagePath));
                    }

                    return new ImageCacheResolveResult(new Exception(string.Format("Error while resolving image from cache: there is no local image '{0}'", imageUrl)));
                }

                // The same URL always gives the same cache file name, so every remote server
                // request for that URL shares one cached file and one lock name.
                string imageCacheKey = CalculateFileNameCompatibleHash(imageUrl);
                // A relative imageUrl is joined to the server's website; an absolute imageUrl
                // replaces that base entirely.
                var imageUri = new Uri(new Uri(orionWebsite), imageUrl);

                // Downloads now if needed. The send delegate below takes the read lock only when
                // the caller invokes it, not during resolving.
                string imageCachePath = ResolveImagePathFromCache(imageUri, imageCacheKey);
                return new ImageCacheResolveResult(
                    imageCachePath,
                    false,
                    () => SendImageToResponseWithReadLock(imageCachePath, imageCacheKey));
			}
			catch (Exception ex)
			{
                return new ImageCacheResolveResult(ex);
			}
		}

        private static void GetOrionServerInfo(int imageServerID, out string orionWebsite, out bool orionIsLocal)
        {
            // A null lookup becomes an exception, which ResolveImagePath turns into a failed
            // result.
            var orionServer = OrionServerCache.Instance.GetOrionServer(imageServerID);

            if (orionServer == null)
                throw new Exception("There is no Orion Server that matches to URL's Orion Server identity.");

            orionWebsite = orionServer.Website;
            orionIsLocal = orionServer.Local;
        }

        /// <summary>
        /// Creates unique hash that can be used as file name 
        /// </summary>
        private static string CalculateFileNameCompatibleHash(string url)
        {
            using (var sha = SHA1.Create())
            {
                // SHA-1 yields 20 bytes, which is 28 Base64 characters ending in '='. '/' is
                // replaced with '_' because it would act as a path separator. The text from the
                // URL's last '.' is appended so the file keeps its extension: a URL ending in
                // ".png" gives the 28 characters followed by ".png". A URL with no '.' makes
                // Substring throw, and that surfaces as a failed result.
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(url));

                return string.Join(
                    string.Empty,
                    Convert.ToBase64String(hash).Replace('/', '_'),
                    url.Substring(url.LastIndexOf('.')));
            }
        }

        private static bool CacheInvalid(string imageCacheKey)
        {
            string imagePath = GetCachedImagePathByKey(imageCacheKey);
            if (imagePath != null)
            {
                var imageFile = new FileInfo(imagePath);
                // Expired when the last write is more than CacheExpirationPeriod before now,
                // measured in local time.
                return DateTime.Now - imageFile.LastWriteTime > CacheExpirationPeriod;
            }

            // A missing file counts as expired, so it is downloaded.
            return true;            
        }

        private static string GetCachedImagePathByKey(string imageCacheKey)
        {
            string imageCachePath = Path.Combine(CacheFolderPath, imageCacheKey);
            return File.Exists(imageCachePath) ? imageCachePath : null;
        }

        /// <summary>
        /// In order to do not rewrite existing file, because another thread can have a read lock already,
        /// if necessary, we try to acquire writelock in NON thread-blocking way, which shouldn't be probable,
        /// because we try to write to file only when it's too old to be used.
        /// </summary>
        private static string ResolveImagePathFromCache(Uri imageUrl, string imageCacheKey)
        {
            // First check runs without a lock. CacheRemoteImage checks again once it holds the
            // write lock, so threads queued behind the first downloader reuse its fresh file
            // instead of downloading it again.
            if (CacheInvalid(imageCacheKey))
            {
                var cacheResult = new CacheRemoteImageResult();
                // Waits up to CacheImageTimeout for the write lock on this key; false means the
                // lock was not obtained, and the request fails as too busy.
                if (!ReaderWriterLock.TryRunWithWriteLock(imageCacheKey, () => CacheRemoteImage(imageUrl, imageCacheKey, cacheResult), CacheImageTimeout))
                {
                    throw new TimeoutException(ErrorServerTooBusy);
                }

                // Set by CacheRemoteImage from inside the locked lambda.
                return cacheResult.CachedImagePath;
            }

            return GetCachedImagePathByKey(imageCacheKey);
        }

        private static void CacheRemoteImage(Uri imageUrl, string imageCacheKey, CacheRemoteImageResult cacheResult)
        {
            if (CacheInvalid(imageCacheKey))
            {
                // The event is disposed when this block exits, including on timeout; the
                // completion handler tolerates signalling it afterwards.
                using (var imageDowloaded = new AutoResetEvent(false))
                {
                    var input = new DownloadRemoteImageInputOutput
                    {
                        Waiter = imageDowloaded
                    };

                    var webClient = new WebClient();
                    webClient.DownloadDataCompleted += webClient_DownloadDataCompleted;
                    // UserState hands the shared input object to webClient_DownloadDataCompleted,
                    // which fills Image or Error and then signals the event.
                    webClient.DownloadDataAsync(imageUrl, input);
                    if (!imageDowloaded.WaitOne(DownloadImageTimeout))
                    {
                        // Cancels the pending download. Its completion then sees Cancelled, sets
                        // nothing and only tries to signal the already disposed event.
                        webClient.CancelAsync();
                        throw new TimeoutException(string.Format(CultureInfo.InvariantCulture,
                            "Remote image {0} could not be downloaded within {1} seconds timeout.", imageUrl,
                            DownloadImageTimeout.Seconds));
                    }

                    // Rethrows the download or decode error on this thread so it reaches the
                    // caller's result.
                    if (input.HasError)
                    {
                        throw input.Error;
                    }

                    string imageCachePath = Path.Combine(CacheFolderPath, imageCacheKey);
                    // The decoded image is disposed once saved; later requests read only the saved
                    // file.
                    using (input.Image)
                    {
                        input.Image.Save(imageCachePath);
                    }

                    cacheResult.CachedImagePath = imageCachePath;
                }
            }
            else
            {
                // Another thread refreshed the file while this one waited for the lock, so its
                // file is reused.
                cacheResult.CachedImagePath = GetCachedImagePathByKey(imageCacheKey);
            }
        }

        private static void webClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            var input = (DownloadRemoteImageInputOutput)e.UserState;
            try
            {
                // A cancelled download sets neither Image nor Error; only the timed-out caller
                // could have cancelled it, and it no longer reads the result.
                if (!e.Cancelled)
                {
                    if (e.Error == null)
                    {
                        // If decoding the bytes fails, the exception is stored in Error by the
                        // catch below.
                        input.Image = ImageUtility.ImageFromBytes(e.Result);
                    }
                    else
                    {
                        input.Error = e.Error;
                    }
                }
            }
            catch (Exception ex)
            {
                input.Error = ex;
            }
            finally
            {
                try
                {
                    // Signals in every case so the waiting thread wakes as soon as there is an
                    // image, an error or nothing.
                    input.Waiter.Set();
                }
                catch (ObjectDisposedException)
                {
                    // the waiting caller has already timed out and released the handle
                }
            }
        }

        private static void SendImageToResponse(string imagePath, bool cacheOutput = true)
        {
            var response = HttpContext.Current.Response;
            // The MIME type comes from the file extension, which for cached files is the one
            // copied from the URL.
            response.ContentType = ImageUtility.GetImageMimeTypeByFileExtension(Path.GetExtension(imagePath));
            response.BinaryWrite(FileToByteArray(imagePath));

            // The fallback pixel passes false, so no expiry or cacheability headers are set for
            // it.
            if (cacheOutput)
            {
                var cache = response.Cache;
                // Browsers may reuse the image for two hours. ServerAndPrivate allows caching on
                // the server and the client but not in shared caches, and SetOmitVaryStar(true)
                // keeps "Vary: *" out of the headers.
                cache.SetExpires(DateTime.Now.Add(BrowserCacheExpirationPeriod));
                cache.SetCacheability(HttpCacheability.ServerAndPrivate);
                cache.SetOmitVaryStar(true);
            }
        }

        private static void SendImageToResponseWithReadLock(string imagePath, string imageCacheKey)
        {
            // Holds the read lock for the whole send, so a writer refreshing this key cannot
            // replace the file midway; it waits up to ReadImageTimeout.
            if (!ReaderWriterLock.TryRunWithReadLock(imageCacheKey, () => SendImageToResponse(imagePath), ReadImageTimeout))
            {
                throw new TimeoutException(ErrorServerTooBusy);
            }
        }

        private static byte[] FileToByteArray(string filePath)
        {
            byte[] imageToSend;
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (var bReader = new BinaryReader(fileStream))
                {
                    // Reads the whole file into memory at once, sized by the file length on disk.
                    var fileLength = (int)new FileInfo(filePath).Length;
                    imageToSend = bReader.ReadBytes(fileLength);
                }
            }

            return imageToSend;
        }

        public class ImageCacheResolveResult
        {
            /// <summary>
            /// Null on failed results; SendResultImageToResponse calls it only when Success is
            /// true.
            /// </summary>
            private Action SendResultImageToResponseFunc { get; set; }
            public bool Success { get; private set; }
            public string FileSystemImagePath { get; private set; }
            public bool ResolvedFromLocalOrion { get; private set; }
            public Exception Error { get; private set; }

            internal ImageCacheResolveResult(Exception error)
            {
                Success = false;
                Error = error;
            }

            internal ImageCacheResolveResult(string fileSystemImagePath, bool resolvedFromLocalOrion, Action sendResultImageToResponseFunc)
            {
                Success = true;
                FileSystemImagePath = fileSystemImagePath;
                ResolvedFromLocalOrion = resolvedFromLocalOrion;
                SendResultImageToResponseFunc = sendResultImageToResponseFunc;
            }

            /// <summary>
            /// On failure this writes nothing, so the caller must send something else, such as
            /// SendEmptyImageToResponse.
            /// </summary>
            public void SendResultImageToResponse()
            {
                if (Success)
                {
                    SendResultImageToResponseFunc();
                }
            }

            public void SendEmptyImageToResponse()
            {
                // Sends the transparent pixel from the site's images folder, mapped through the
                // current request, without cache headers.
                SendImageToResponse(HttpContext.Current.Server.MapPath("/Orion/images/transparent_pixel.png"), false);
            }
        }

		/// <summary>
		/// Lets the lambda that runs under the write lock hand the cached path back to
		/// ResolveImagePathFromCache.
		/// </summary>
		private class CacheRemoteImageResult
		{
			public string CachedImagePath { get; set; }
		}

		/// <summary>
		/// Shared between the waiting thread and the download completion handler: the handler sets
		/// Image or Error, then signals Waiter.
		/// </summary>
		private class DownloadRemoteImageInputOutput
		{
			public AutoResetEvent Waiter { get; set; }
			public Image Image { get; set; }
			public Exception Error { get; set; }

			public bool HasError
			{
				get { return Error != null; }
			}
		}
	}
}
