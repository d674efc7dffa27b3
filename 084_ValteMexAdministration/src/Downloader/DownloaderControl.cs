/*
 * Exposes a fallback flag that reads true when this instance set it or when the shared source's
 * counter is above zero; setting it true also increments that shared counter, while setting it
 * false clears only the local flag.
 */
using System;

namespace ValteMex.Administration.Downloader
{
    public class DownloaderControl : IDownloaderControl
    {
        bool IDownloaderControl.ForceFallback
        {
            get => forceFallback || Source.ForceFallback > 0;
            set
            {
                forceFallback = value;
                if (value)
                {
                    Source.SetForceFallback();
                }
            }
        }

        private bool forceFallback;

        private DownloaderControlSource Source { get; }

        internal DownloaderControl() : this(new DownloaderControlSource())
        {
        }

        internal DownloaderControl(DownloaderControlSource source)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
        }
    }
}
