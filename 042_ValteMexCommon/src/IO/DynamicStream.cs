using System.IO;

namespace ValteMex.Common.IO
{
    /// <summary>
    /// An in-memory stream that grows as it is written.
    /// </summary>
    public class DynamicStream : MemoryStream
    {
    }
}
