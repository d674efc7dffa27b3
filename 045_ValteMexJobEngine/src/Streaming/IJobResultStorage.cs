/*
 * Hands out a stream for a result name; IJob.Execute receives this storage to write its results.
 */
using System.IO;

namespace ValteMex.JobEngine.Streaming
{
    public interface IJobResultStorage
    {
        Stream CreateStream(string streamName);
    }
}
