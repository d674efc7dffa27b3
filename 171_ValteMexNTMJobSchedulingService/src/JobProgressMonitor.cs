/*
 * Keeps per-job lists of progress messages in one static dictionary, and every read, append and
 * removal runs under the same lock. Appending creates a job's list on first use, reads return
 * messages from a start index onward, and clearing drops the job's entry.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.NTM.JobSchedulingService
{
    internal static class JobProgressMonitor
    {
        private static object syncRoot;
        private static readonly Dictionary<Guid, List<string>> ProgressRecords;

        static JobProgressMonitor()
        {
            syncRoot = new object();

            if (ProgressRecords == null)
            {
                ProgressRecords = new Dictionary<Guid, List<string>>();
            }
        }

        public static List<string> GetProgressRecords(Guid jobId, int index)
        {
            lock (syncRoot)
            {
                if (!ProgressRecords.ContainsKey(jobId))
                {
                    return new List<string>();
                }

                // GetRange returns a copy. For example, 5 messages with index 2 give messages 2 to
                // 4, and an index equal to Count gives an empty list. A larger or negative index
                // throws.
                return ProgressRecords[jobId].GetRange(index, ProgressRecords[jobId].Count - index);
            }
        }

        public static void AddProgressRecord(Guid jobId, string progressMessage)
        {
            lock (syncRoot)
            {
                if (!ProgressRecords.ContainsKey(jobId))
                {
                    ProgressRecords.Add(jobId, new List<string>());
                }

                ProgressRecords[jobId].Add(progressMessage);
            }
        }

        public static void ClearProgressRecords(Guid jobId)
        {
            lock (syncRoot)
            {
                if (ProgressRecords.ContainsKey(jobId))
                {
                    ProgressRecords.Remove(jobId);
                }
            }
        }
    }
}
