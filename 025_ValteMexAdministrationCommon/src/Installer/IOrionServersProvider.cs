/*
 * Contract returning the known servers as a sequence of OrionServer objects.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IOrionServersProvider
    {
        IEnumerable<OrionServer> GetOrionServers();
    }
}
