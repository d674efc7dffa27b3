/*
 * Carries the inputs of one download: a required source URI and destination path, a proxy switch,
 * a cookie list that starts empty, and a completion callback that takes the download task and
 * returns the task to await.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Downloader
{
    public class DownloaderArguments
    {
        public Uri Url { get; }
        public string Destination { get; }
        public bool DisableProxy { get; set; }
        public List<Cookie> Cookies { get; }

        public Func<Task<ProgressStatus>, Task<ProgressStatus>> Complete { get; }

        /// <summary>
        /// Without a callback, the task is handed back unchanged, so awaiting the result behaves as
        /// if no callback were set.
        /// </summary>
        public DownloaderArguments(Uri url, string destination) : this(url, destination, OnComplete)
        {
        }

        public DownloaderArguments(Uri url, string destination, Func<Task<ProgressStatus>, Task<ProgressStatus>> complete)
        {
            Url = url ?? throw new ArgumentNullException(nameof(url));
            Destination = destination ?? throw new ArgumentNullException(nameof(destination));
            Complete = complete ?? throw new ArgumentNullException(nameof(complete));
            Cookies = new List<Cookie>();
        }

        /// <summary>
        /// Identity callback that returns the same task it receives.
        /// </summary>
        private static Task<ProgressStatus> OnComplete(Task<ProgressStatus> result)
        {
            return result;
        }
    }
}
