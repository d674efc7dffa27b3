/*
 * Supplies white and black lists of PathListItem sets, as a whole keyed dictionary or for one key,
 * plus an emptiness check.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    public interface INavigationPathListProvider
    {
        IDictionary<string, ISet<PathListItem>> GetWhiteList();

        IEnumerable<PathListItem> GetWhiteList(string key);

        IDictionary<string, ISet<PathListItem>> GetBlackList();
        IEnumerable<PathListItem> GetBlackList(string key);

        bool AreListsEmpty();
    }
}
