/*
 * Implements ICustomerIssue as a plain mutable record of one diagnostic finding: its text,
 * knowledge-base and help references, confirmation prompt texts, severity and category flags, and
 * finish time. Every member is an auto-property except ReportDescription, which falls back to
 * Description when no report text of its own is set. ToString returns that same report text, so
 * formatting an issue shows what the getter resolves to.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites
{
    public class CustomerIssue : ICustomerIssue
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Resolution { get; set; }
        public Dictionary<string, string> AdditionalLinks { get; set; }
        public string KnowledgeBaseId { get; set; }
        public int? KnowledgeBaseArticleNumber { get; set; }
        public string SwitchLabel { get; set; }
        public string SwitchHint { get; set; }
        public string ConfirmationTitle { get; set; }
        public string LinkLabel { get; set; }
        public string KnowledgeBaseLink { get; set; }
        public string HelpLoaderTopic { get; set; }
        public string HelpLoaderModule { get; set; }
        public DateTime FinishTime { get; set; }
        public int CurrentStatus { get; set; }
        public string Severity { get; set; }
        public bool HasKnowledgeBaseLink { get; set; }
        public bool HasHelperTopicModule { get; set; }
        public bool IsError { get; set; }
        public bool IsWarning { get; set; }
        public bool IsKnownIssue { get; set; }
        public bool IsPossibleIssue { get; set; }
        public bool IsKnownUpgradeIssue { get; set; }
        public bool IsPossibleUpgradeIssue { get; set; }
        public bool IsMaintenanceIssue { get; set; }
        public bool IsCompatibilityIssue { get; set; }
        public bool IsImportantInfo { get; set; }
        public string ConfirmationId { get; set; }
        public bool IsAlternateAnswerBlockingNext { get; set; }
        public string ConfirmationPreface { get; set; }
        public string ConfirmationDescription { get; set; }
        public string DefaultBehavior { get; set; }
        public string AlternateBehavior { get; set; }
        public string DownloadButtonLink { get; set; }
        /// <summary>
        /// Backing field for ReportDescription; it stays null until set, and a null or whitespace
        /// value makes the getter use Description instead.
        /// </summary>
        private string reportDescription;
        public string ReportDescription 
        {
            get
            {
                // Whitespace-only text counts as unset: with reportDescription set to "  " and
                // Description set to "Disk low", the getter returns "Disk low"; if both are unset,
                // Description is returned as it stands, which may be null.
                if (string.IsNullOrWhiteSpace(reportDescription))
                    return Description;

                return reportDescription;
            }
            set
            {
                reportDescription = value;
            }
        }

        /// <summary>
        /// Returns the resolved report text rather than Name, so any string formatting of an issue
        /// shows the description fallback, and it can be null when neither text is set.
        /// </summary>
        public override string ToString()
        {
            return ReportDescription;
        }
    }
}
