/*
 * Represents one notification with an acknowledgement state. Its identity, type and creation time
 * are fixed by the constructor, while SetAcknowledged and SetNotAcknowledged always change
 * AcknowledgedAt and AcknowledgedBy together. IsAcknowledged and IsVisible are derived from those
 * values and from Ignored, and both are excluded from XML serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    public class NotificationItem
    {
        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime CreatedAt { get; private set; }

        [DataMember]
        public bool Ignored { get; set; }
        
        [DataMember]
        public Guid TypeId { get; private set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public DateTime? AcknowledgedAt { get; private set; }

        [DataMember]
        public string AcknowledgedBy { get; private set; }

        [XmlIgnore]
        public bool IsAcknowledged => AcknowledgedAt != null;

        /// <summary>
        /// True only while the item is neither acknowledged nor ignored. For example, Ignored=false
        /// with AcknowledgedAt=null gives true, and setting either one makes it false.
        /// </summary>
        [XmlIgnore]
        public bool IsVisible => !IsAcknowledged && !Ignored;

        private NotificationItem() { } // For using in serialization purposes

        public NotificationItem(Guid id, string title, string description, DateTime createdAt, bool ignored, Guid typeId, string url, DateTime? acknowledgedAt, string acknowledgedBy)
        {
            Id = id;
            Title = title;
            Description = description;
            CreatedAt = createdAt;
            Ignored = ignored;
            TypeId = typeId;
            Url = url;
            AcknowledgedAt = acknowledgedAt;
            AcknowledgedBy = acknowledgedBy;
        }

        public void SetAcknowledged(DateTime at, string by)
        {
            // DateTime.MinValue is treated as an unset time and rejected, as is a null or empty
            // acknowledger. Both checks run before either field changes, so a rejected call leaves
            // the state as it was.
            if (at == DateTime.MinValue)
            {
                throw new ArgumentNullException(nameof(at));
            }

            if (string.IsNullOrEmpty(by))
            {
                throw new ArgumentNullException(nameof(by));
            }

            AcknowledgedAt = at;
            AcknowledgedBy = by;
        }

        /// <summary>
        /// Clears both fields together, which makes IsAcknowledged false. IsVisible then depends on
        /// Ignored alone.
        /// </summary>
        public void SetNotAcknowledged()
        {
            AcknowledgedAt = null;
            AcknowledgedBy = null;
        }
    }
}
