/*
 * Returns all lazy upgrade status records in one enumeration.
 */
using ValteMex.Orion.Core.Common.Upgrade;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface ILazyUpgradeStatusDAL
{
    IEnumerable<LazyUpgradeStatus> GetAllLazyUpgrades();
}
