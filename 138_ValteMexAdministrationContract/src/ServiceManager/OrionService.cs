/*
 * Describes one service's name, display text, status, type, start time and process ID as a data
 * contract with short lower-case wire names.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ServiceManager
{
    [DataContract]
    public class OrionService
    {
        /// <summary>
        /// The wire names decide the format, not the property names: renaming a property is
        /// harmless, while changing a Name value changes what is read and written.
        /// </summary>
        [DataMember(Name = "name")]
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class.")]
        public string ServiceName { get; set; }

        [DataMember(Name = "text")]
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class.")]
        public string DisplayName { get; set; }

        [DataMember(Name = "status")]
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class.")]
        public ServiceStatus Status { get; set; }

        [DataMember(Name = "type")]
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class.")]
        public ServiceType Type { get; set; }

        /// <summary>
        /// Nullable, so a service with no start time is sent as null; ProcessId is a plain int and
        /// reads 0 when absent.
        /// </summary>
        [DataMember(Name = "startTime")]
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class.")]
        public DateTime? StartTime { get; set; }

        [DataMember(Name = "processId")]
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class")]
        public int ProcessId { get; set; }
    }
}
