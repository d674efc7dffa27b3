/*
 * Serializable settings for one run; the contract makes a random temp .zip path when ZipFilePath
 * is null or empty.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Diagnostics.Contract
{
    [Serializable]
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
