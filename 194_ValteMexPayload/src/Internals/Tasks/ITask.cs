using System.Runtime.Serialization;

namespace ValteMex.Payload.Internals.Tasks
{
    /// <summary>
    /// Defines a task that processes a buffer within a streaming context.
    /// </summary>
    internal interface ITask
    {
        /// <summary>
        /// Processes the specified streaming context.
        /// </summary>
        /// <param name="context">The context information.</param>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <returns>Number of processed bytes</returns>
        int Process(StreamingContext context, byte[] buffer, int offset, int count);
    }
}
