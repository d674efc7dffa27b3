/*
 * Loads the saved map links once at construction and records which of them point to map files that
 * no longer exist on disk. Later edits change only the in-memory AllMapLinks list, matching
 * entries by path regardless of case, until SaveData writes the whole list back. RemovedMapLinks
 * is not recomputed after those edits.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValteMex.NTM.Client.MapFilesMapper
{
    public class MapFilesChecker
    {
        public List<ScheduledDiscoveryMapper> RemovedMapLinks { get; private set; }
        public List<ScheduledDiscoveryMapper> AllMapLinks { get; set; }
        public bool IsRemovedMapExists => RemovedMapLinks.Count > 0;

        public MapFilesChecker()
        {
            CheckRemovedMaps();
        }

        public void SaveData()
        {
            ConfigOperations.SaveConfigFileData(this.AllMapLinks);          
        }

        public void AddNewLink(ScheduledDiscoveryMapper scheduledDiscoveryMapper)
        {
            // Comparing lowered strings makes "C:\Maps\A" and "c:\maps\a" the same link. Adding
            // therefore replaces the older entry, and the new one goes to the end of the list.
            var item = AllMapLinks.FirstOrDefault(i => i.MapPath.ToLower() == scheduledDiscoveryMapper.MapPath.ToLower());

            if(item != null)
                AllMapLinks.Remove(item);
            AllMapLinks.Add(scheduledDiscoveryMapper);
        }

        public void ChangeLinkPath(string oldPath, string newPath)
        {
            // Only the first match is renamed. If newPath already belongs to another entry, both
            // entries keep the same path and later lookups find the first.
            var item = AllMapLinks.FirstOrDefault(i => i.MapPath.ToLower() == oldPath.ToLower());
            if (item != null)
                item.MapPath = newPath;
        }

        public void RemoveLinkByPath(string path)
        {
            var item = AllMapLinks.FirstOrDefault(i => i.MapPath.ToLower() == path.ToLower());

            if (item != null)
                AllMapLinks.Remove(item);
        }

        public void RemoveLinkByJobId(System.Guid jobId)
        {
            var item = AllMapLinks.FirstOrDefault(i => i.JobId == jobId);

            if (item != null)
                AllMapLinks.Remove(item);
        }

        private void CheckRemovedMaps()
        {
            AllMapLinks = ConfigOperations.LoadConfigFileData();
            RemovedMapLinks = new List<ScheduledDiscoveryMapper>();

            foreach (var item in AllMapLinks)
            {
                if (!File.Exists(item.MapPath))
                    RemovedMapLinks.Add(item);
            }
        }
    }
}
