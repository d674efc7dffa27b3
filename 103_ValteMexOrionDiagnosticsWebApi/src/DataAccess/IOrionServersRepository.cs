/*
 * Looks up Orion servers, either one by its integer ID or all of them.
 */
using System.Collections.Generic;
using ValteMex.Orion.Diagnostics.WebApi.Models;

namespace ValteMex.Orion.Diagnostics.WebApi.DataAccess
{
    public interface IOrionServersRepository
    {
        OrionServer GetServerById(int id);
        IEnumerable<OrionServer> GetAllServers();
    }
}
