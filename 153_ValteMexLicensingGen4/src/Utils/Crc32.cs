namespace ValteMex.Licensing.Gen4.Utils
{
    /// <summary>
    /// CRC-32 hash of the machine info checksums (Crc32.NET).
    /// </summary>
    internal class Crc32 : Force.Crc32.Crc32Algorithm
    {
    }
}
