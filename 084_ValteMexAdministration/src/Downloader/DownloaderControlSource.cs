/*
 * Holds one fallback counter shared by every control it creates; updates go through Interlocked so
 * concurrent callers keep a consistent count, and any value above zero makes those controls report
 * fallback.
 */
using System.Threading;

namespace ValteMex.Administration.Downloader
{
    public class DownloaderControlSource : IDownloaderControlSource
    {
        internal volatile int ForceFallback = 0;

        public void SetForceFallback()
        {
            Interlocked.Increment(ref ForceFallback);
        }

        void IDownloaderControlSource.ResetForceFallback()
        {
            Interlocked.Exchange(ref ForceFallback, 0);
        }

        IDownloaderControl IDownloaderControlSource.GetControl()
        {
            return new DownloaderControl(this);
        }
    }
}
