/*
 * Loads NetObject definitions from every *.NetObjects file in a schemas directory and keeps them
 * in two per-instance caches that are filled on first use and never refreshed. One cache holds the
 * full definitions deserialized with XmlSerializer. The other maps each name to its prefix using
 * LINQ to XML, and it reads the files separately. The static methods go through one shared
 * instance that is created lazily with the default constructor. A file that fails to load is
 * logged and skipped, so callers may get partial data without an exception.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Common
{
    public class NetObjectTypeMgr
    {
        private static Log _log = new Log();

        /// <summary>
        /// Null means not loaded yet. If Directory.GetFiles fails, for example because the
        /// directory is missing, the exception escapes before assignment, so the next call tries
        /// again.
        /// </summary>
        private NetObjectTypes _netObjectTypesCache = null;
        private Dictionary<string, string> _netObjectDataCache = null;
        private string _schemasBaseDir;

        private static Lazy<NetObjectTypeMgr> _instance = new Lazy<NetObjectTypeMgr>(LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// The install location and "Schemas" are joined with no separator, so the path is only
        /// right if the install location ends in one.
        /// </summary>
        public NetObjectTypeMgr() : this(RegistrySettings.GetInstallLocation() + "Schemas") { }

        public NetObjectTypeMgr(string schemasBaseDir)
        {
            _schemasBaseDir = schemasBaseDir;
        }

        public static NetObjectTypes GetNetObjectTypes()
        {
            return _instance.Value.GetAllNetObjectTypes();
        }

        public NetObjectType GetNetObjectType(string netObjectName)
        {
            if (netObjectName == null)
                throw new ArgumentNullException("netObjectName");

            // The match is ordinal and case-sensitive. If several files define the same name, the
            // first one in file enumeration order wins.
            var netObject = GetAllNetObjectTypes().Items.FirstOrDefault(n => netObjectName.Equals(n.Name, StringComparison.Ordinal));
            if (netObject == null)
                throw new ArgumentException(String.Format("Unknown NetObject name '{0}'", netObjectName), "netObjectName");

            return netObject;
        }

        internal NetObjectTypes GetAllNetObjectTypes()
        {
            if (_netObjectTypesCache == null)
            {
                string[] enhacedSchemaTypes = Directory.GetFiles(_schemasBaseDir, "*.NetObjects");
                NetObjectTypes netObjectTypes = new NetObjectTypes()
                {
                    Items = new List<NetObjectType>()
                };

                foreach (var netObjectTypeFileName in enhacedSchemaTypes)
                {
                    try
                    {
                        using (var fs = new FileStream(netObjectTypeFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            XmlSerializer xmlSerializer = new XmlSerializer(typeof(NetObjectTypes));
                            // A null resolver stops external DTDs and entities referenced by the
                            // file from being fetched.
                            using (XmlReader xmlReader = new XmlTextReader(fs) { XmlResolver = null })
                            {
                                // Deserialization finishes before AddRange runs, so a broken file
                                // adds nothing. The property setters expand environment variables
                                // in the loaded values.
                                netObjectTypes.Items.AddRange(((NetObjectTypes)xmlSerializer.Deserialize(xmlReader)).Items);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        _log.Error(String.Format("Process of loading NetObjects data from '{0}' failed", netObjectTypeFileName), exc);
                    }
                }
                
                _netObjectTypesCache = netObjectTypes;
            }

            return _netObjectTypesCache;
        }

        // n.b. delegating to the static instance
        public static Dictionary<string, string> GetNetObjectData()
        {
            return _instance.Value.GetAllNetObjectData();
        }

        internal Dictionary<string, string> GetAllNetObjectData()
        {
            if (_netObjectDataCache == null)
            {
                Dictionary<string, string> netObjectsData = new Dictionary<string, string>();

                string[] enhacedSchemaTypes = Directory.GetFiles(_schemasBaseDir, "*.NetObjects");
                foreach (var netObjectTypeFileName in enhacedSchemaTypes)
                {
                    try
                    {
                        XElement objectTypes = XElement.Load(netObjectTypeFileName);
                        IEnumerable<XElement> netObjects =
                            from netObject in objectTypes.Elements("NetObject") select netObject;
                        foreach (XElement netObject in netObjects)
                        {
                            // These are raw attribute values, without the environment-variable
                            // expansion of the deserialized path. A missing Name or Prefix
                            // attribute or a duplicate Name throws, which aborts the rest of that
                            // file but keeps its earlier entries.
                            netObjectsData.Add(netObject.Attributes("Name").ToArray()[0].Value,
                                netObject.Attributes("Prefix").ToArray()[0].Value);
                        }
                    }
                    catch (Exception exc)
                    {
                        _log.Error(String.Format("Process of loading NetObjects data from '{0}' failed", netObjectTypeFileName), exc);
                    }
                }
                _netObjectDataCache = netObjectsData;
            }
            return _netObjectDataCache;
        }
    }
}
