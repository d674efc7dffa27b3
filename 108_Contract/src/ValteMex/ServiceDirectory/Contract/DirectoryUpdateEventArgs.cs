/*
 * Event data for one directory change: whether a service registered or unregistered, plus the
 * server, service and logical instance ids involved, with a readable text form.
 */
using System;

namespace ValteMex.ServiceDirectory.Contract
{
    public class DirectoryUpdateEventArgs : EventArgs
    {
        public DirectoryUpdateType UpdateType { get; set; }

        public string ServerId { get; set; }

        public string ServiceId { get; set; }

        public string ServiceLogicalInstanceId { get; set; }

        public override string ToString()
        {
            // Doubled braces print literal braces, so ServiceRegister, "s1", "svc", "i1" prints
            // {ServiceRegister,ServerId='s1',ServiceId='svc',ServiceLogicalInstanceId='i1'}; null
            // ids print as empty quotes.
            return string.Format("{{{0},ServerId='{1}',ServiceId='{2}',ServiceLogicalInstanceId='{3}'}}",
                UpdateType, ServerId, ServiceId, ServiceLogicalInstanceId);
        }
    }
}
