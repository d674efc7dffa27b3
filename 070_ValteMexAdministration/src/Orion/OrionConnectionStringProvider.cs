using ValteMex.Data;
using ValteMex.Orion.Common;

namespace ValteMex.Administration.Orion
{
    /// <summary>
    /// The Orion database's connection string for DatabaseFunctions, named by the
    /// SWConnectionStringProvider setting: the one the Orion configuration holds, which
    /// StartupHelper checks before it looks for the local engine.
    /// </summary>
    internal class OrionConnectionStringProvider : IConnectionStringProvider
    {
        public string ConnectionString
        {
            get { return OrionConfiguration.ConnectionString; }
            set
            {
                OrionConfiguration.SetCoreSetting("ConnectionString", value);
                OrionConfiguration.ClearConnectionString();
            }
        }
    }
}
