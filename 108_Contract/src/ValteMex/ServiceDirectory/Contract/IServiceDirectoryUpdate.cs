/*
 * Exposes an event carrying DirectoryUpdateEventArgs for each directory change received.
 */
using System;

namespace ValteMex.ServiceDirectory.Contract
{
    public interface IServiceDirectoryUpdate
    {
        event EventHandler<DirectoryUpdateEventArgs> UpdateReceived;
    }
}
