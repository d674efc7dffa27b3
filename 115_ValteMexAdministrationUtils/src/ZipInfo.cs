/*
 * Pairs an archive entry name with its content; the byte array is stored as given, not copied.
 */
namespace ValteMex.Administration.Utils
{
    public class ZipInfo
    {
        public byte[] Bytes { get; }
        public string ArchiveEntryName { get; }

        public ZipInfo(string archiveEntryName, byte[] data)
        {
            this.Bytes = data;
            this.ArchiveEntryName = archiveEntryName;
        }
    }
}
