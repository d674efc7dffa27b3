using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ValteMex.Payload
{
    /// <summary>
    /// Defines an instance that reads information embedded in an executable installer file payload.
    /// </summary>
    /// <remarks><see cref="IInstallerPayloadReader"/> <b>does not</b> cover the entire functionality covered by <see cref="IPayloadReaderWriter"/>,
    /// this specific interface simply allows for early detection of valid payloads in installer files. For full payload reading/writing include <see cref="IPayloadReaderWriter"/> instead of or along side this one.</remarks>
    public interface IInstallerPayloadReader
    {
        /// <summary>
        /// Reads the command lines from the specified installer file stream.
        /// </summary>
        /// <param name="input">An already opened stream giving read access to and containing data of an installer file.</param>
        /// <returns>A task that will be completed once the payload has been read or an exception was thrown. If the stream does not contain a payload, the returned task will throw an exception. The task result will be a dictionary of command line keys and values.</returns>
        Task<IDictionary<string, string>> ReadCommandLinesAsync(Stream input);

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
