/*
 * Exposes the delay the directory uses to batch cache refreshes.
 */
using System;

namespace ValteMex.ServiceDirectory
{
    public interface IServiceDirectorySettings
    {
        TimeSpan CacheUpdateDelay { get; }
    }
}
