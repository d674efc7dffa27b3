/*
 * Defines a contract for saving and loading service directory entries, plus a Changed event for
 * notifications.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.ServiceDirectory.LocalCache.Dal
{
    public interface IServiceDirectoryLocalCacheDal
    {
        void Save(IEnumerable<ServiceDirectoryEntry> entries);

        IEnumerable<ServiceDirectoryEntry> Load();

        event EventHandler Changed;
    }
}
