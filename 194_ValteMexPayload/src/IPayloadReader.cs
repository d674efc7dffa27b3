using System.IO;
using System.Threading.Tasks;

namespace ValteMex.Payload
{
    /// <summary>
    /// Allows reading the payload from the specified installer file.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <see cref="IPayloadReader"/> <b>does not</b> cover the entire functionality as <see cref="IPayloadReaderWriter"/> please use <see cref="IPayloadReaderWriter"/> instead.<br/>
    /// This class is left for backward compatible usage, new payload clients should inherit from <see cref="IPayloadReaderWriter"/> instance.
    /// </para>
    /// </remarks>
    [System.Obsolete("Replaced by 'IPayloadReaderWriter'")]
    public interface IPayloadReader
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
    }
}
