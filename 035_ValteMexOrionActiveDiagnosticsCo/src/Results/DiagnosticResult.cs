/*
 * Holds one diagnostic outcome, filled either through setters or by copying named values out of an
 * untyped source object through Helper. The copying constructor calls itself for each item under
 * ChildResults, so a nested source becomes a tree of results. Once the result is filled, IsActual
 * judges its age against a reference date. Advertise decides whether to show it by combining the
 * display flag, the status and HasTroubleshootingInfo.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.ActiveDiagnostics.Contract.Results
{
	public class DiagnosticResult
	{
        public DiagnosticResult() { }

        public DiagnosticResult(object node)
        {
            CurrentStatus = Helper.GetSimpleProperty<int>(node, "CurrentStatus");
            Explanation = Helper.GetProperty<string>(node, "Explanation");
            Resolution = Helper.GetProperty<string>(node, "Resolution");
            KnowledgeBaseId = Helper.GetProperty<string>(node, "KnowledgeBaseId");
            HelpLoaderTopic = Helper.GetPropertyOrNull<string>(node, "HelpLoaderTopic");
            HelpLoaderModule = Helper.GetPropertyOrNull<string>(node, "HelpLoaderModule");
            KnowledgeBaseArticleNumber = Helper.GetSimpleProperty<int>(node, "KnowledgeBaseArticleNumber");
            KnowledgeBaseArticleFragmentId = Helper.GetProperty<string>(node, "KnowledgeBaseArticleFragmentId");
			Duration = Helper.GetSimpleProperty<TimeSpan>(node, "Duration");
            FinishTime = Helper.GetSimpleProperty<DateTime>(node, "FinishTime");
            AlwaysDisplayInDiagnosticsReport = Helper.GetSimpleProperty<bool>(node, "AlwaysDisplayInDiagnosticsReport");

            // ChildResults is left null, not empty, when the source yields none, so readers must
            // check for null.
            var childResults = Helper.GetProperty<IEnumerable<object>>(node, "ChildResults");
            if (childResults != null)
            {
                ChildResults = GetChildResults(childResults);
            }
        }

        public int CurrentStatus { get; set; }

        public string Explanation { get; set; }

        public string Resolution { get; set; }

		public string KnowledgeBaseId { get; set; }

        public string HelpLoaderTopic { get; set; }

        public string HelpLoaderModule { get; set; }

		public int KnowledgeBaseArticleNumber { get; set; }

        public string KnowledgeBaseArticleFragmentId { get; set; }

		public List<DiagnosticResult> ChildResults { get; set; }

        public TimeSpan Duration { get; set; }

        public DateTime FinishTime { get; set; }

        public bool AlwaysDisplayInDiagnosticsReport { get; set; }

        /// <summary>
        /// An unset FinishTime (DateTime.MinValue) is never actual. Days truncates, so finishing 10
        /// days 20 hours before the estimation date gives 10, which passes with maxAgeInDays 10. A
        /// finish after the estimation date gives a negative count, which also passes.
        /// </summary>
        public bool IsActual(DateTime estimationDate, int maxAgeInDays)
        {
            if (FinishTime != DateTime.MinValue)
            {
                var daysFromFinish = estimationDate - FinishTime;
                return daysFromFinish.Days <= maxAgeInDays;
            }
            return false;
        }

        public bool Advertise
        {
            get
            {
                // Only status 2 qualifies here; a result with any other status is advertised only
                // through AlwaysDisplayInDiagnosticsReport.
                var isNotGreen = (CurrentStatus == 2);
                return AlwaysDisplayInDiagnosticsReport || (isNotGreen && HasTroubleshootingInfo);
            }
        }

		/// <summary>
		/// Needs an Explanation plus at least one pointer: a positive article number, a knowledge
		/// base id, a resolution, or a help topic together with its module, since either of those
		/// two alone is not enough.
		/// </summary>
		internal bool HasTroubleshootingInfo
		{
			get
			{
				return !string.IsNullOrEmpty(Explanation)
					&& (KnowledgeBaseArticleNumber > 0 
					|| !string.IsNullOrEmpty(KnowledgeBaseId)
					|| !string.IsNullOrEmpty(Resolution)
                    || (!string.IsNullOrEmpty(HelpLoaderTopic) && !string.IsNullOrEmpty(HelpLoaderModule)));
			}
		}

		private List<DiagnosticResult> GetChildResults(IEnumerable<object> childResults)
		{
			var newCResults = new List<DiagnosticResult>();
			foreach (var cResult in childResults)
			{
				newCResults.Add(new DiagnosticResult(cResult));
			}
			return newCResults;
		}
	}
}
