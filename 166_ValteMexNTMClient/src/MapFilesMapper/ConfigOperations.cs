/*
 * Keeps the list of scheduled-discovery map links in one XML file, whose path comes from
 * ConfigsLocationHolder. The static constructor makes sure the file exists before either method
 * runs. Loading turns an empty or unreadable file into an empty list, and saving serializes the
 * whole list over the file each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.Logging;
using ValteMex.NTM.Common;
using ValteMex.Orion.Common;

namespace ValteMex.NTM.Client.MapFilesMapper
{
    internal static class ConfigOperations
    {
        private static readonly Log Log = new Log();
        internal static readonly string ScheduledDiscoveryMapperFilePath;

        static ConfigOperations()
        {
            ScheduledDiscoveryMapperFilePath = ConfigsLocationHolder.ScheduledDiscoveryMapperPath;

            if (!File.Exists(ScheduledDiscoveryMapperFilePath))
            {
                // File.Create leaves the new file open, and Close releases it so the later read
                // and write calls can open the same path.
                File.Create(ScheduledDiscoveryMapperFilePath).Close();
            }
        }

        internal static List<ScheduledDiscoveryMapper> LoadConfigFileData()
        {
            var result = new List<ScheduledDiscoveryMapper>();

            try
            {
                var s = File.ReadAllText(ScheduledDiscoveryMapperFilePath);

                // A freshly created file is empty, so this skips deserialization and the empty
                // list is returned.
                if (!string.IsNullOrEmpty(s))
                {
                    result = SerializationHelper.FromXmlString<List<ScheduledDiscoveryMapper>>(s);
                }
            }
            catch (Exception e)
            {
                // Any read or parse failure is logged and swallowed, and callers get the empty
                // list.
                Log.Error($"error occured during loading config file: {ScheduledDiscoveryMapperFilePath}", e);
            }

            return result;
        }

        internal static void SaveConfigFileData(List<ScheduledDiscoveryMapper> scheduledDiscoveryMapper)
        {
            File.WriteAllText(ScheduledDiscoveryMapperFilePath, SerializationHelper.ToXmlString(scheduledDiscoveryMapper));
        }
    }

    public class ScheduledDiscoveryMapper
    { 
        public Guid JobId { get; set; }
        public string MapPath { get; set; }
        public string MapName { get; set; }
        public DateTime DateCreation { get; set; }
        public ScheduledDiscoveryMapper()
        {
        }
    }
}
