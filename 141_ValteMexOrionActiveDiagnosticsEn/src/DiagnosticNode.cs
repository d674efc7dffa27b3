/*
 * Holds one diagnostic method with the suite instance it runs on, plus result fields that a runner
 * fills in after each run. The constructor fixes the method, the suite, the severity and the
 * FullNameInternal key. Reset clears results before a rerun, and UpdateStatus and UpdateProgress
 * raise StatusUpdated synchronously on the calling thread. The ChildResults setter trims long
 * result lists, while TotalChildResults keeps the count that was supplied.
 */
using System;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using System.Reflection;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Represents a unit work associated having data about a single diagnostic
    /// method in a diagnostic suite and the results of it's execution.
    /// </summary>
    public class DiagnosticNode : IDiagnosticNode
    {
        /// <summary>
        /// Written only by the ChildResults setter, so the trimming rule applies to every
        /// assignment.
        /// </summary>
        private IDiagnosticResult[] childResults;
        private string _severity;

        public DiagnosticStatus CurrentStatus { get; set; }

        public event EventHandler<DiagnosticNodeEventArgs> StatusUpdated;

        public MethodInfo DiagnosticMethod { get; private set; }

        public object DiagnosticSuite { get; private set; }

        public string DisplayName { get; set; }

        public string DisplayNameInDefaultLocale { get; set; }

        /// <summary>
        /// Number of results given to ChildResults before trimming; it becomes 0 when ChildResults
        /// is set to null.
        /// </summary>
        public int TotalChildResults { get; set; }

        public IDiagnosticResult[] ChildResults
        {
            get
            {
                return childResults;
            }
            set
            {

                // Above 6 results, only results that are not Success are kept, up to 6. For
                // example 10 results with 3 failures keep those 3, while TotalChildResults
                // still counts what was returned, not what was kept.
                if (value != null && value.Length > 6)
                {
                    childResults = value.Where(v => v.CurrentStatus != DiagnosticStatus.Success).Take(6).ToArray();
                }
                else
                {
                    childResults = value;
                }

                TotalChildResults = value != null ? value.Length : 0;
            }
        }

        public TimeSpan Duration { get; set; }

        public string[] DependsOn { get; set; }

        public DateTime FinishTime { get; set; }

        public bool AlwaysDisplayInDiagnosticsReport { get; set; }

        public int EstimatedDuration { get; set; }

        public string Explanation { get; set; }

        public bool EnabledByDefault { get; set; } = true;

        public string FullNameInternal { get; private set; }

        public string Resolution { get; set; }

        public string KnowledgeBaseId  { get; set; }

        public string HelpLoaderTopic { get; set; }

        public string HelpLoaderModule { get; set; }

        public int KnowledgeBaseArticleNumber { get; set; }

        public string KnowledgeBaseArticleFragmentId { get; set; }

        public int Priority { get; set; }

        public string Severity
        {
            get { return _severity; }
            set { _severity = value; }
        }

        /// <summary>
        /// With child results present, the status is GetWorstStatus over the kept results only.
        /// With none, for example after more than 6 results that were all Success were dropped,
        /// CurrentStatus is returned.
        /// </summary>
        public DiagnosticStatus GetComputedStatus()
        {
            if (ChildResults != null && ChildResults.Length > 0)
            {
                return ChildResults.GetWorstStatus();
            }

            return CurrentStatus;
        }

        /// <summary>
        /// Passed as the milliseconds timeout of the invoker's WaitAny; zero or less means its
        /// 30000 ms default.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Leaves DiagnosticMethod, DiagnosticSuite, Severity and FullNameInternal null.
        /// </summary>
        public DiagnosticNode()
        {
        }

        public DiagnosticNode(object diagnosticSuite, MethodInfo diagnosticMethod)
        {
            if (diagnosticSuite == null)
            {
                throw new ArgumentNullException("diagnosticSuite");
            }

            if (diagnosticMethod == null)
            {
                throw new ArgumentNullException("diagnosticMethod");
            }

            DiagnosticSuite = diagnosticSuite;
            DiagnosticMethod = diagnosticMethod;
            Severity = GetSeverity(diagnosticMethod);
            // The key uses the suite's short type name without namespace. A suite type
            // SystemChecks with method CheckDisk gives "SystemChecks.CheckDisk", so same-named
            // suite types in different namespaces produce the same keys.
            FullNameInternal = string.Format("{0}.{1}", DiagnosticSuite.GetType().Name, DiagnosticMethod.Name);
        }

        /// <summary>
        /// Clears run results. Setting ChildResults to null also zeroes TotalChildResults, while
        /// KnowledgeBaseId and the help loader fields keep their values.
        /// </summary>
        public void Reset()
        {
            Duration = new TimeSpan();
            FinishTime = DateTime.MinValue;
            Explanation = string.Empty;
            Resolution = string.Empty;
            KnowledgeBaseArticleNumber = 0;
            KnowledgeBaseArticleFragmentId = string.Empty;
            CurrentStatus = DiagnosticStatus.None;
            ChildResults = null;
            AlwaysDisplayInDiagnosticsReport = false;
        }

        public void UpdateProgress(int percentComplete)
        {
            if (this.StatusUpdated != null)
            {
                this.StatusUpdated(this, new DiagnosticNodeEventArgs(this));
            }
        }

        /// <summary>
        /// The status is stored before the event is raised, so handlers read the new value.
        /// </summary>
        public void UpdateStatus(DiagnosticStatus status)
        {
            this.CurrentStatus = status;
            if (this.StatusUpdated != null)
            {
                this.StatusUpdated(this, new DiagnosticNodeEventArgs(this));
            }
        }

        public bool IsRunTime { get; set; }

        /// <summary>
        /// Returns the PreflightRole member name from the first DiagnosticAttribute, inherited ones
        /// included. It returns null when the attribute is absent or the role equals the enum
        /// default.
        /// </summary>
        private static string GetSeverity(MethodInfo diagnosticMethod)
        {
            string severity = null;
            var diagnosticAttribute = diagnosticMethod
                .GetCustomAttributes(typeof(DiagnosticAttribute), true)
                .FirstOrDefault() as DiagnosticAttribute;
            if (diagnosticAttribute != null
                && diagnosticAttribute.PreflightRole != default(Common.ExecutionContext.PreflightSuiteRole))
            {
                severity = Enum.GetName(typeof(Common.ExecutionContext.PreflightSuiteRole), diagnosticAttribute.PreflightRole);
            }

            return severity;
        }

        public string ParentFailedNodeMethod { get; set; }

        public string ParentFailedNodeSuite { get; set; }
    }
}
