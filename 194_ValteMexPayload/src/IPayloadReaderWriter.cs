using System.IO;
using System.Threading.Tasks;

namespace ValteMex.Payload
{
    /// <summary>
    /// Allows reading the payload from the specified installer file.
    /// </summary>
    public interface IPayloadReaderWriter
    {
        /// <summary>
        /// Reads the payload from the specified stream.
        /// </summary>
        /// <param name="input">An already opened stream giving read access to and containing data of an installer file.</param>
        /// <returns>A task that will be completed once the payload has been read or an exception was thrown. If the stream does not contain a payload, the returned task will throw an exception.</returns>
        Task<byte[]> ReadPayloadAsync(Stream input);

        /// <summary>
        /// Determines whether the specified installer file stream contains a valid payload signature.
        /// </summary>
        /// <param name="input">An already opened stream giving read access to and containing data of an installer file.</param>
        /// <returns>A <see cref="Task{Future}"/> representing the asynchronous operation with <c>true</c> if a valid signature exists, otherwise <c>false</c>.</returns>
        Task<bool> PayloadSignatureExistsAsync(Stream input);

        /// <summary>
        /// Modifies an already created installer payload magic words marking it invalid.
        /// </summary>
        /// <param name="inputOutputStream">An opened stream giving read/write/seek access to and containing data of an installer file containing a payload instance.</param>
        /// <returns>A <see cref="Task"/> that will be completed once the update has been written to the file or an exception has been thrown.</returns>
        Task InvalidatePayloadAsync(Stream inputOutputStream);
    }
}
