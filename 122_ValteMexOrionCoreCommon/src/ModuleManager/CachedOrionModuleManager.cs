/*
 * A process-wide singleton that holds the list of installed modules. The list comes from
 * ModulesCollector on the first request and is kept in a static field, so later calls return that
 * same list.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleManager
{
    sealed class CachedOrionModuleManager
    {
        private CachedOrionModuleManager() {}
         
        static CachedOrionModuleManager instance = null;
        static readonly object padlock = new object();

        public static CachedOrionModuleManager Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both passed the outer check from creating two instances.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new CachedOrionModuleManager();
                        }
                    }
                }
                return instance;
            }
        }

        private static List<ModuleInfo> moduleInfos;
        public List<ModuleInfo> GetInstalledModules()
        {
            if (moduleInfos == null)
            {
                moduleInfos = ModulesCollector.GetInstalledModules();
            }
            return moduleInfos;
        }
    }
}
