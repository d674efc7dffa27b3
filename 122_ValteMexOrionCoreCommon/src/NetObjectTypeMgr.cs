using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public class NetObjectTypeMgr
    {
        /// <summary>
        /// Both caches are static and filled lazily with no locking, so concurrent first calls may
        /// each scan the schema folder.
        /// </summary>
        private static readonly Log _log = new Log();

        private static NetObjectTypes _netObjectTypesCache;
        private static Dictionary<string, string> _netObjectDataCache;

        /// <summary>
        /// List of objects types referenced by object prefix.
        /// </summary>
        /// <remarks>This function reads the schema files (*.NetObjects) from the Schemas folder of the install location. The schema
        /// file tells which object types may be used and which tables these types are stored in.</remarks>
        public static NetObjectTypes GetNetObjectTypes()
        {
            if (_netObjectTypesCache == null)
            {
                // The install location is concatenated directly, so it must end with a path
                // separator for "Schemas" to become a subfolder.
                var dataPath = RegistrySettings.GetInstallLocation() + "Schemas";
                string[] schemas = Directory.GetFiles(dataPath, "*.NetObjects");
                var schemaDataResult = new NetObjectTypes {Items = new List<NetObjectType>()};
                foreach(string schemaFile in schemas)
                {
                    // A file that fails to parse is logged and skipped, so the result holds types
                    // from the readable files only, and is empty if none load.
                    try
                    {
                        using (var reader = new FileStream(schemaFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var xmlSerializer = new XmlSerializer(typeof(NetObjectTypes));
                            using (var textReader = new System.Xml.XmlTextReader(reader))
                            {
                                // Clearing the resolver stops the reader from fetching external
                                // DTDs or entities referenced by a schema file.
                                textReader.XmlResolver = null;
                                schemaDataResult.Items.AddRange(((NetObjectTypes)xmlSerializer.Deserialize(textReader)).Items);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(string.Format("Process of loading NetObjects data from '{0}' failed", schemaFile), ex);
                    }
                }
                // The result is cached even when it is partial or empty, so files fixed or added
                // later are not seen until the process restarts.
                _netObjectTypesCache = schemaDataResult;
            }
            return _netObjectTypesCache;
        }

        /// <summary>
        /// Object type names mapped to their object prefixes.
        /// </summary>
        /// <remarks>This function reads the schema files (*.NetObjects) from the Schemas folder of the install location.</remarks>
        public static Dictionary<string, string> GetNetObjectData()
        {
            if (_netObjectDataCache == null)
            {
                Dictionary<string, string> netObjectData = new Dictionary<string, string>();

                var dataPath = RegistrySettings.GetInstallLocation() + "Schemas";
                string[] schemas = Directory.GetFiles(dataPath, "*.NetObjects");
                foreach (string schemaFile in schemas)
                {
                    try {
                        IEnumerable<XElement> content = XElement.Load(schemaFile).Elements("NetObject").Select(no => no);

                        foreach (XElement item in content)
                        {
                            // Add throws on a name that is already present, and the catch then
                            // skips the rest of that file; a NetObject without a Name or Prefix
                            // attribute also fails here.
                            netObjectData.Add(item.Attributes("Name").ToArray()[0].Value, item.Attributes("Prefix").ToArray()[0].Value);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(string.Format("Process of loading NetObjects data from '{0}' failed", schemaFile), ex);
                    }
                }
                _netObjectDataCache = netObjectData;
            }
            return _netObjectDataCache;
        }
    }
}
