/*
 * Holds one active alert for transport under a data contract: its definition id, alert type,
 * triggering object, related node, timing, acknowledgement, notes, severity, status and site, plus
 * incident details, custom properties and a license feature name. Every stored value is an
 * auto-property marked as a data member. Two read-only properties are not data members: they are
 * computed from Severity each time they are read, so setting Severity on either side drives both
 * the label and the sort rank. ActiveAlertDetailed extends this type with definition and history
 * fields.
 */
using ValteMex.InformationService.Contract2;
using ValteMex.Internationalization.Extensions;
using ValteMex.Orion.Core.Models;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
	/// <summary>
	/// Both attributes are set, so the type works with data contract serialization and with the
	/// runtime serializers that require [Serializable].
	/// </summary>
	[Serializable]
	[DataContract(Name = "ActiveAlert", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class ActiveAlert
	{
		[DataMember]
		public int Id { get; set; }

        [DataMember]
        public string AlertDefId { get; set; }

		[DataMember]
		public ActiveAlertType AlertType { get; set; }

		[DataMember]
		public string ActiveNetObject { get; set; }

        [DataMember]
        public string ObjectType { get; set; } 

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Message { get; set; }

		[DataMember]
		public string TriggeringObjectCaption { get; set; }

        [DataMember]
        public string TriggeringObjectEntityName { get; set; }

        [DataMember]
        public int TriggeringObjectStatus { get; set; }

        [DataMember]
        public string TriggeringObjectDetailsUrl { get; set; }

        [DataMember]
        public string TriggeringObjectEntityUri { get; set; }

        [DataMember]
        public int TriggerCount { get; set; }

        [DataMember]
        public string RelatedNodeCaption { get; set; }

        [DataMember]
        public int RelatedNodeStatus { get; set; }

        [DataMember]
        public int RelatedNodeID { get; set; }

        [DataMember]
        public string RelatedNodeEntityUri { get; set; }

        [DataMember]
        public string RelatedNodeDetailsUrl { get; set; }

        [DataMember]
        public TimeSpan ActiveTime { get; set; }

        [DataMember]
        public string ActiveTimeDisplay { get; set; }

        [DataMember]
        public DateTime TriggerDateTime { get; set; }

        [DataMember]
        public DateTime LastTriggeredDateTime { get; set; }

        [DataMember]
        public string AcknowledgedBy { get; set; }

        [DataMember]
        public string AcknowledgedByFullName { get; set; }

        [DataMember]
        public DateTime AcknowledgedDateTime { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public int NumberOfNotes { get; set; }

        [DataMember]
        public ActiveAlertSeverity Severity { get; set; }

        [DataMember]
        public ActiveAlertStatus Status { get; set; }

        [DataMember]
        public int SiteID { get; set; }

        [DataMember]
        public string SiteName { get; set; }

        /// <summary>
        /// Not stored or serialized; the label is worked out from Severity through the
        /// LocalizedLabel extension on each read.
        /// </summary>
        public string Severityi18nMessage
        {
            get
            {
                return Severity.LocalizedLabel();
            }
        }

        /// <summary>
        /// Turns Severity into a rank that rises with seriousness, so sorting descending on this
        /// value puts Critical (4) first and Notice (0) last, with Warning at 2 in between.
        /// </summary>
        public int SeverityOrder
        {
            get
            {
                switch (Severity)
                {
                    case ActiveAlertSeverity.Notice:
                        return 0;
                    case ActiveAlertSeverity.Information:
                        return 1;
                    case ActiveAlertSeverity.Warning:
                        return 2;
                    case ActiveAlertSeverity.Serious:
                        return 3;
                    case ActiveAlertSeverity.Critical:
                        return 4;
                }
                // Any Severity outside the five named cases, such as an integer cast to the enum,
                // ranks 0 and so ties with Notice when sorting.
                return 0;
            }
        }

        [DataMember]
        public int EscalationLevel { get; set; }

        [DataMember]
        public bool LegacyAlert { get; set; }

        [DataMember]
        public bool Canned { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public Dictionary<string, object> CustomProperties { get; set; }

        [DataMember]
        public string IncidentNumber { get; set; }

        [DataMember]
        public string IncidentUrl { get; set; }

        [DataMember]
        public string AssignedTo { get; set; }

        [DataMember]
        public string ObjectTriggeredThisAlertDisplayName { get; set; }
        
        [DataMember]
        public string LicenseFeatureName { get; set; }
    }
}
