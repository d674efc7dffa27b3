/*
 * Serializable settings for starting a run: an age limit in days, a zip file path, lists of
 * included group and task names, and an entity type and id.
 */
namespace ValteMex.Administration.DiagnosticsService.Contract
{
    using System.Collections.Generic;

    [System.Serializable]
    public class ExecutionParameters
    {
        public int IgnoreFilesOlderThanDays { get; set; }

        public string ZipFilePath { get; set; }

        public List<string> IncludedGroups { get; set; }

        public List<string> IncludedTasks { get; set; }

        public string EntityType { get; set; }

        public string EntityId { get; set; }
    }
}
