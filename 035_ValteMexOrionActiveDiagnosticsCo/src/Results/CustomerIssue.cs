using System;
using System.Globalization;
using System.Threading;

namespace ValteMex.Orion.ActiveDiagnostics.Contract.Results
{
	/// <summary>
	/// Issue shown to the customer for one diagnostic node.
	/// </summary>
	public class CustomerIssue : ICustomerIssue
	{
		private const int FailureStatus = 2;
		private const int WarningStatus = 3;
		private readonly DiagnosticNode _node;

		public CustomerIssue(DiagnosticNode node)
		{
			_node = node;
			Name = node.DisplayName;
			Description = node.Explanation;
			Resolution = node.Resolution;
			// A string KB id takes precedence over a positive article number.
			KnowledgeBaseId = !string.IsNullOrEmpty(node.KnowledgeBaseId)
				? node.KnowledgeBaseId
				: node.KnowledgeBaseArticleNumber > 0 ? node.KnowledgeBaseArticleNumber.ToString(CultureInfo.InvariantCulture) : null;
			KnowledgeBaseArticleNumber = node.KnowledgeBaseArticleNumber > 0 ? node.KnowledgeBaseArticleNumber : null;
			HelpLoaderTopic = node.HelpLoaderTopic;
			HelpLoaderModule = node.HelpLoaderModule;
			FinishTime = node.FinishTime;
			CurrentStatus = node.CurrentStatus;
			Severity = node.Severity;
			KnowledgeBaseLink = GetLink();
		}

		public string Name { get; private set; }

		public string Description { get; private set; }

		public string Resolution { get; private set; }

		public string ConfirmationId { get; set; }

		public string KnowledgeBaseId { get; private set; }

		public string HelpLoaderTopic { get; private set; }

		public string HelpLoaderModule { get; private set; }

		public int? KnowledgeBaseArticleNumber { get; private set; }

		public string KnowledgeBaseLink { get; private set; }

		public DateTime FinishTime { get; private set; }

		public int CurrentStatus { get; private set; }

		public string Severity { get; private set; }

		public bool HasKnowledgeBaseLink => !string.IsNullOrEmpty(KnowledgeBaseId);

		public bool HasHelperTopicModule => !string.IsNullOrEmpty(HelpLoaderModule) && !string.IsNullOrEmpty(HelpLoaderTopic);

		public bool IsError => CurrentStatus == FailureStatus;

		public bool IsWarning => CurrentStatus == WarningStatus;

		public bool IsKnownIssue => IsError && _node.HasTroubleshootingInfo;

		// Known issues are excluded, so an issue is never both known and possible.
		public bool IsPossibleIssue => (IsError || IsWarning) && !IsKnownIssue;

		// Severity holds the name of the preflight role of the diagnostic.
		public bool IsKnownUpgradeIssue => IsKnownIssue && Severity == "Showstopper";

		public bool IsPossibleUpgradeIssue => !IsKnownUpgradeIssue && (IsError || IsWarning)
			&& (Severity == "Showstopper" || Severity == "UserWarning") && _node.HasTroubleshootingInfo;

		private string GetLink()
		{
			// The help-loader link takes priority over the KB link; with neither it is empty.
			var lang = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
			if (HasHelperTopicModule)
			{
				return $"https://www.docs-vendor.example/documentation/helploader.aspx?lang={lang}&module={HelpLoaderModule}&topic={HelpLoaderTopic}";
			}
			if (!HasKnowledgeBaseLink)
			{
				return string.Empty;
			}
			var fragment = !string.IsNullOrEmpty(_node.KnowledgeBaseArticleFragmentId) ? "#" + _node.KnowledgeBaseArticleFragmentId : string.Empty;
			return $"https://www.docs-vendor.example/documentation/kbLoader.aspx?lang={lang}&kb={KnowledgeBaseId}{fragment}";
		}
	}
}
