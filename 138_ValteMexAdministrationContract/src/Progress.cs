/*
 * Carries the state of a long-running operation such as a download as a data contract whose
 * members serialize under short lowercase names, and the copy constructor clones another instance
 * field by field.
 */
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract
{
    [DataContract]
    public class Progress
    {
        [DataMember(Name = "percent")]
        public float Percent { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "status")]
        public ProgressStatus Status { get; set; }

        [DataMember(Name = "size")]
        public long DownloadedSize { get; set; }

        [DataMember(Name = "speed")]
        public string DownloadSpeed { get; set; }

        /// <summary>
        /// DownloadSpeed is not set here, so a new instance has it null while Message is empty.
        /// </summary>
        public Progress()
        {
            Percent = 0;
            DownloadedSize = 0;
            Message = string.Empty;
            Status = ProgressStatus.Pending;
        }

        public Progress(Progress progress)
            : this()
        {
            // A null source yields the same defaults as the parameterless constructor instead of
            // throwing.
            if (progress == null)
                return;

            Percent = progress.Percent;
            Message = progress.Message;
            Status = progress.Status;
            DownloadedSize = progress.DownloadedSize;
            DownloadSpeed = progress.DownloadSpeed;
        }
    }
}
