using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Data.SQL;
using ValteMex.Orion.HealthPage.WebApi.Models;

namespace ValteMex.Orion.HealthPage.WebApi.DataAccess
{
    /// <summary>
    /// Lookup of Orion servers by numeric id or as a full list. The controller treats a null by-id
    /// result as not found.
    /// </summary>
    public interface IOrionServersRepository
    {
        OrionServer GetServerById(int id);

        IEnumerable<OrionServer> GetAllServers();
    }
}
