/*
 * Exposes ActualizeLocalSite and an enumeration of OrionSite records.
 */
using ValteMex.Orion.Core.Common.Models;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IOrionSitesDAL
{
	void ActualizeLocalSite();

	IEnumerable<OrionSite> GetSites();
}
