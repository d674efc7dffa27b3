/*
 * Describes a reported issue in three groups: the issue's own text and help references, metadata
 * about the result it came from, and flags that classify it.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Contract.Results
{
    public interface ICustomerIssue
    {
        #region Issue data

        string Name { get; }

        string Description { get; }

        string Resolution { get; }

        /// <summary>
        /// ConfirmationId is the only member a caller can set through this interface.
        /// </summary>
        string ConfirmationId { get; set; }

        string KnowledgeBaseId { get; }

        string HelpLoaderTopic { get; }

        string HelpLoaderModule { get; }

        /// <summary>
        /// Nullable, so an implementation can report that no article number exists.
        /// </summary>
        [Obsolete("KnowledgeBaseArticleNumber property is obsolete, use KnowledgeBaseId instead.")]
        Nullable<int> KnowledgeBaseArticleNumber { get; }

        #endregion Issue data

        #region Result metadata

        string KnowledgeBaseLink { get; }

        DateTime FinishTime { get; }

        int CurrentStatus { get; }

        string Severity { get; }

        #endregion Result metadata

        #region Issue metadata

        bool HasKnowledgeBaseLink { get; }

        bool HasHelperTopicModule { get; }

        bool IsError { get; }

        bool IsWarning { get; }

        bool IsKnownIssue { get; }

        bool IsPossibleIssue { get; }

        bool IsKnownUpgradeIssue { get; }

        bool IsPossibleUpgradeIssue { get; }

        #endregion 
    }
}
