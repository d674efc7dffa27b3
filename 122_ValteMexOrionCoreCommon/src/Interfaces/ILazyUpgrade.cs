/*
 * Contract for an upgrade set up by Init from an XML config and an info object, then started,
 * advanced and reported by progress, and finished against a SQL connection.
 */
using System.Xml.Linq;
using ValteMex.Orion.Core.Common.Upgrade;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    public interface ILazyUpgrade
    {
        LazyUpgradeInfo Info { get; }

        void Init(XElement config, LazyUpgradeInfo info);

        void StartUpgrade();
        bool IsLazyUpgradeStarted();

        bool DoContinueLazyUpgrade();

        int GetProgress();

        void FinishLazyUpgrade(SqlConnection connection);

    }
}
