/*
 * Data contract for one progress report from a named host within a session, with its time and
 * optional content.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    [Serializable]
    [DataContract]
    public class InstallationSessionEvent
    {
        [DataMember(IsRequired = true)]
        public Progress Progress { get; set; }
        [DataMember(IsRequired = true)]
        public string Hostname { get; set; }
        [DataMember(IsRequired = true)]
        public int SessionId { get; set; }
        /// <summary>
        /// The member is required yet nullable, so it must be present but may hold null.
        /// </summary>
        [DataMember(IsRequired = true)]
        public DateTimeOffset? OccuredOn { get; set; }
        [DataMember(IsRequired = false)]
        public string Content { get; set; }
    }
}
