using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    /// <summary>
    /// Interface provides information about executed diagnostic and diagnostic results.
    /// </summary>
    public interface IDiagnosticResult : IDiagnostic
    {
        /// <summary>
        /// Gets explanation message describing detected issue.
        /// </summary>
        string Explanation { get; }

        /// <summary>
        /// Gets resolution message describing how user can resolve an issue.
        /// </summary>
        string Resolution { get; }

        /// <summary>
        /// Gets ID of the knowledge base.
        /// </summary>
        string KnowledgeBaseId { get; }

        /// <summary>
        /// Gets the online help loader topic to show.
        /// </summary>
        string HelpLoaderTopic { get; }

        /// <summary>
        /// Gets the online help loader module to use.
        /// </summary>
        string HelpLoaderModule { get; }

        /// <summary>
        /// Gets knowledge base article number.
        /// </summary>
        int KnowledgeBaseArticleNumber { get; }

        /// <summary>
        /// Gets knowledge base article fragment.
        /// </summary>
        string KnowledgeBaseArticleFragmentId { get; }

        /// <summary>
        /// Gets total child results.
        /// </summary>
        int TotalChildResults { get; }

        /// <summary>
        /// Gets collection of child results.
        /// </summary>
        IDiagnosticResult[] ChildResults { get; }

        /// <summary>
        /// Gets duration of the execution for this diagnostic.
        /// </summary>
        TimeSpan Duration { get; }

        /// <summary>
        /// Gets finish time of the execution for this diagnostic.
        /// </summary>
        DateTime FinishTime { get; }

        /// <summary>
        /// Gets if result is to be always displayed in Diagnostics report
        /// </summary>
        bool AlwaysDisplayInDiagnosticsReport { get; set; }
    }
}
