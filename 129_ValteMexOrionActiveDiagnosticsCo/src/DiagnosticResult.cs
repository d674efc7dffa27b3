/*
 * Holds the outcome of one diagnostic: its status, explanation and resolution text, help
 * references, timing, and an optional array of child results, all exposed for data-contract
 * serialization. The ChildResults setter caps how many children are kept and records how many were
 * supplied. GetComputedStatus rolls the children up through GetWorstStatus. Static Success,
 * Warning and Failure methods build results from a format string and its arguments.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion", Name = "DiagnosticResult")]
    public class DiagnosticResult : IDiagnosticResult
    {
        /// <summary>
        /// Upper bound on stored children, applied once an array longer than this is assigned.
        /// </summary>
        public const int MaxChildResults = 6;

        [DataMember]
        public DiagnosticStatus CurrentStatus { get; set; }

        [DataMember]
        public string Explanation { get; set; }

        [DataMember]
        public string Resolution { get; set; }

        [DataMember]
        public string KnowledgeBaseId { get; set; }

        [DataMember]
        public string HelpLoaderTopic { get; set; }

        [DataMember]
        public string HelpLoaderModule { get; set; }

        [DataMember]
        public int KnowledgeBaseArticleNumber { get; set; }

        [DataMember]
        public string KnowledgeBaseArticleFragmentId { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

		/// <summary>
		/// Carries no DataMember attribute, so it is left out of the data contract.
		/// </summary>
		public string DisplayNameInDefaultLocale { get; set; }

        [DataMember]
        public int TotalChildResults { get; set; }

        [DataMember] 
        private IDiagnosticResult[] childResults;
        [DataMember]
        public IDiagnosticResult[] ChildResults 
        {
            get => childResults;
            set
            {
                // Only arrays longer than six are trimmed, and trimming drops successful children
                // before taking six; given ten children of which three are not Success, three are
                // stored, while an array of five successes is stored whole.
                if (value != null && value.Length > 6)
                {
                    childResults = value
                        .Where(v => v.CurrentStatus != DiagnosticStatus.Success)
                        .Take(MaxChildResults)
                        .ToArray();
                }
                else
                {
                    childResults = value;
                }

                // This is the length of the array passed in, not the count after trimming.
                TotalChildResults = value != null ? value.Length : 0;
            }
        }

        [DataMember]
        public TimeSpan Duration { get; set; }

        [DataMember]
        public DateTime FinishTime { get; set; }

        [DataMember]
        public bool AlwaysDisplayInDiagnosticsReport { get; set; }

        /// <summary>
        /// Once any child is stored, the status comes only from the children, so a Failure result
        /// whose children all succeeded reports Success; with null or empty children it is
        /// CurrentStatus.
        /// </summary>
        public DiagnosticStatus GetComputedStatus()
        {
            return ChildResults == null || ChildResults.Length < 1
                ? CurrentStatus
                : ChildResults.GetWorstStatus();
        }

        /// <summary>
        /// Formats with the current culture; a null format throws ArgumentNullException, and a
        /// placeholder with no matching argument makes string.Format throw FormatException.
        /// </summary>
        public static DiagnosticResult Success(string explanationFormat, params object[] args)
        {
            if (explanationFormat == null)
            {
                throw new ArgumentNullException(nameof(explanationFormat));
            }
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Success,
                Explanation = string.Format(CultureInfo.CurrentCulture, explanationFormat, args)
            };
        }

        public static DiagnosticResult Warning(string explanationFormat, params object[] args)
        {
            if (explanationFormat == null)
            {
                throw new ArgumentNullException(nameof(explanationFormat));
            }
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                Explanation = string.Format(CultureInfo.CurrentCulture, explanationFormat, args)
            };
        }

        public static DiagnosticResult Failure(string explanationFormat, params object[] args)
        {
            if (explanationFormat == null)
            {
                throw new ArgumentNullException(nameof(explanationFormat));
            }
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Failure,
                Explanation = string.Format(CultureInfo.CurrentCulture, explanationFormat, args)
            };
        }
    }
}
