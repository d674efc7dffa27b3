/*
 * File name and length returned by GetFileInfo; not marked Serializable.
 */
namespace ValteMex.Administration.DiagnosticsService.Contract
{
    public class RemoteFileInfo
    {
        public string FileName { get; set; }

        public long Length { get; set; }
    }
}
