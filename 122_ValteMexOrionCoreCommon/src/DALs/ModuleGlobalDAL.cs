/*
 * Reads which modules are installed on each engine by querying the Orion.ModuleGlobal entity
 * through a SWIS proxy, optionally leaving out names on a fixed exclusion list. The proxy creator
 * is injected or taken from SwisConnectionProxyPool, and each GetAllModules call creates and
 * disposes its own proxy. Results are grouped into a dictionary keyed by engine ID.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.DALs
{
    [Obsolete("Do not use this DAL for any new development because of poor performance of Orion.ModuleGlobal SWIS entity")]
    public class ModuleGlobalDAL
    {
        private static Log log = new Log();
        private readonly IInformationServiceProxyCreator _swisProxyCreator;
        /// <summary>
        /// Names dropped when excludeNotRequiredModules is true. They are pasted into the query
        /// text as quoted literals, so with the current entry the filter reads Where mg.Name not in
        /// ('DPA').
        /// </summary>
        private List<string> blackList = new List<string>()
        {
           "DPA"
        };

        public ModuleGlobalDAL(IInformationServiceProxyCreator swisProxyCreator)
        {
            if (swisProxyCreator == null)
            {
                // A null creator is rejected here so later Create calls never need a null check.
                throw new ArgumentNullException("swisProxyCreator");
            }

            _swisProxyCreator = swisProxyCreator;
        }

        public ModuleGlobalDAL()
            : this(SwisConnectionProxyPool.GetCreator())
        {
        }

        [Obsolete(message: "Do not use for any new development. IsActive value is not maintained any more and return value is always false.")]
        public bool IsModuleActiveOnEngine(int engineID, string moduleName)
        {
            // Ignores both arguments and returns the constant false.
            return false;
        }

        /// <summary>
        /// Returns a Dictionary of all modules on the system.
        /// Key = EngineID, Value = List of module names on the engine.
        /// </summary>
        public Dictionary<int, List<string>> GetAllModules(bool excludeNotRequiredModules = false)
        {
            using (var proxy = _swisProxyCreator.Create())
            {
                var query = $"SELECT mg.EngineID, mg.Name FROM Orion.ModuleGlobal mg {(excludeNotRequiredModules ? $"Where mg.Name not in ('{string.Join("','", blackList)}')" : "")}";
                var table = proxy.Query(query);

                var result = new Dictionary<int, List<string>>();
                // A null or empty result is logged as an error and gives an empty dictionary,
                // never null.
                if (table == null || table.Rows.Count == 0)
                {
                    log.Error("Empty modules list returned!!!");
                    return result;
                }

                foreach (System.Data.DataRow row in table.Rows)
                {
                    // EngineID is parsed from its text form, so a non-integer value makes
                    // int.Parse throw and ends the whole call.
                    var engineId = int.Parse(row[0].ToString());
                    var moduleName = row[1].ToString();

                    // The first module seen for an engine creates its list; later ones append in
                    // row order, and a repeated name is kept twice.
                    if (!result.ContainsKey(engineId))
                    {
                        result[engineId] = new List<string> { moduleName };
                        continue;
                    }

                    result[engineId].Add(moduleName);
                }

                return result;
            }
        }
    }
}
