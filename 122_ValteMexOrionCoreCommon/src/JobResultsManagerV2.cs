using System;
using System.Collections.Generic;
using ValteMex.JobEngine;

using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The order is reversed so that the most recent last execution comes first.
    /// </summary>
    internal class FinishedJobInfoComparerV2 : Comparer<FinishedJobInfo>
    {
        public override int Compare(FinishedJobInfo x, FinishedJobInfo y)
        {
            return DateTime.Compare(y.LastExecution, x.LastExecution);
        }
    }

    /// <summary>
    /// Keeps finished job results and hands out only one result per scheduled job at a time.
    /// </summary>
    public class JobResultsManagerV2
    {
        private static readonly Log log = new Log();

        public bool HandleResultsOfCancelledJobs { get; set; }

        private PriorityQueue<FinishedJobInfo> jobResults;
        private List<Guid> inProgressJobResults;

        public JobFailureDelegate JobFailure;
        public delegate void JobFailureDelegate(FinishedJobInfo info);

        public JobResultsManagerV2()
        {
            jobResults = new PriorityQueue<FinishedJobInfo>(new FinishedJobInfoComparerV2());
            inProgressJobResults = new List<Guid>();
        }

        /// <summary>
        /// Finished jobs are always queued. Cancelled jobs are queued only when
        /// HandleResultsOfCancelledJobs is set. Any other state raises JobFailure while the lock is
        /// still held.
        /// </summary>
        public void AddJobResults(FinishedJobInfo[] finishedJobs)
        {
            lock (jobResults)
            {
                foreach (var info in finishedJobs)
                {
                    if (info.Result.State == JobState.Finished)
                    {
                        jobResults.Enqueue(info);
                        log.DebugFormat("Job {0} finished.", info.ScheduledJobId);
                    }
                    else if (HandleResultsOfCancelledJobs && info.Result.State == JobState.Canceled)
                    {
                        jobResults.Enqueue(info);
                        log.DebugFormat("Job {0} cancelled, processing results.", info.ScheduledJobId);
                    }
                    else
                    {
                        log.ErrorFormat("Job {0} finished with state {1}", info.ScheduledJobId, info.Result.State);
                        OnJobFailure(info);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the job results of a job currently not being processed.
        /// THIS FUNCTION AND ALL OTHER PROCESSING ON JOB RESULTS SHOULD BE DONE ON THE SAME THREAD
        /// </summary>
        public FinishedJobInfo GetJobResult()
        {
            // jobResults with the same job id might get dequeued!
            // they need to be added back to the queue, so cache them in this list
            var resultsWithTheSameJobId = new List<FinishedJobInfo>();

            bool foundResult = false;
            FinishedJobInfo result = null;

            lock (jobResults)
            {
                if (jobResults.Count == 0)
                {
                    return null;
                }

                // find a job result that isn't being processed
                // dequeue one job result at a time until we're done
                result = jobResults.Dequeue();
                // Results from jobs already in progress are set aside until an idle job is found
                // or the queue runs dry.
                while (!foundResult && result != null)
                {
                    if (inProgressJobResults.Contains(result.ScheduledJobId))
                    {
                        resultsWithTheSameJobId.Add(result);
                        if (jobResults.Count > 0)
                        {
                            result = jobResults.Dequeue();
                        }
                        else
                        {
                            result = null;
                        }
                    }
                    else
                    {
                        // Marks the job as busy until FinishProcessingJobResult is called. Without
                        // that call its later results are never returned.
                        inProgressJobResults.Add(result.ScheduledJobId);
                        foundResult = true;
                    }
                }

                // go through the list of jobs that couldn't be processed now and add them back to the queue
                foreach (FinishedJobInfo info in resultsWithTheSameJobId)
                {
                    // Results that were set aside go back into the queue, which orders them again
                    // by the comparer.
                    jobResults.Enqueue(info);
                }
            }

            if (foundResult)
            {
                return result;
            }

            return null;
        }

        public void FinishProcessingJobResult(FinishedJobInfo result)
        {
            lock (jobResults)
            {
                // Finishing a job that is not in progress, including finishing it twice, throws.
                if (!inProgressJobResults.Contains(result.ScheduledJobId))
                {
                    throw new InvalidOperationException("Trying to finish a job that isn't being processed");
                }

                inProgressJobResults.Remove(result.ScheduledJobId);
            }
        }

        protected void OnJobFailure(FinishedJobInfo info)
        {
            if (JobFailure != null)
            {
                JobFailure(info);
            }
        }
    }
}
