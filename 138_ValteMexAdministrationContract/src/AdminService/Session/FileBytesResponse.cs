/*
 * Data contract that carries a file's name, version string and raw contents in one message.
 */
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    [DataContract]
    public class FileBytesResponse
    {
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string FileVersion { get; set; }

        [DataMember]
        public byte[] FileBytes { get; set; }
    }
}
