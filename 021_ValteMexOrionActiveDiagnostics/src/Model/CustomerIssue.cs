/*
 * Turns one diagnostic node, optionally named after its suite, into a display-ready issue whose
 * texts and help link are computed once in the constructor. Description and resolution merge the
 * node's own text with its child results. The link targets a help-loader topic when module and
 * topic are both set, and a knowledge-base article otherwise. The status flags read the node's
 * live status on each call instead of the CurrentStatus snapshot.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.ViewModel;
using Resources = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;

namespace ValteMex.Orion.ActiveDiagnostics.Model
{
	internal class CustomerIssue : ICustomerIssue
	{
		private readonly IDiagnosticNode _node;

		/// <summary>
		/// Assignment order matters. KnowledgeBaseLink needs the help-loader fields and
		/// KnowledgeBaseId already set, CompoundDescription reads KnowledgeBaseLink through
		/// KbReferenceText, and FullDescription needs every field before it. For example, node
		/// "Disk check" in suite "Core" is named "Disk check (Core)", while a null or unnamed suite
		/// leaves "Disk check".
		/// </summary>
		internal CustomerIssue(IDiagnosticNode node, IDiagnosticSuiteNode suite)
		{
			_node = node;
			Name = suite != null && !string.IsNullOrEmpty(suite.DisplayName) ? string.Format("{0} ({1})", node.DisplayName, suite.DisplayName) : node.DisplayName;
			Description = GetDescription(node);
			Resolution = GetResolution(node);
			IsResolution = !string.IsNullOrEmpty(Resolution);

			// A textual KB id wins. Otherwise a positive article number is written in invariant
			// digits, so 1234 becomes "1234", and zero or a negative number leaves no KB link.
			if (!string.IsNullOrEmpty(node.KnowledgeBaseId))
			{
				KnowledgeBaseId = node.KnowledgeBaseId;
			}

			else
			{
				KnowledgeBaseId = node.KnowledgeBaseArticleNumber > 0 ? node.KnowledgeBaseArticleNumber.ToString(CultureInfo.InvariantCulture) : null;
			}

			HelpLoaderModule = node.HelpLoaderModule;
			HelpLoaderTopic = node.HelpLoaderTopic;
			KnowledgeBaseLink = GetHelpLoaderUrl();
			FinishTime = node.FinishTime;
			CurrentStatus = node.CurrentStatus;
			CompoundDescription = JoinNonempty(" ", Description, Resolution, KbReferenceText);
			FullDescription = GetTooltipText();
		}

		public string Name { get; private set; }

		public string CompoundDescription { get; private set; }

		public string FullDescription { get; private set; }

		public string Description { get; private set; }

		public string Resolution { get; private set; }

		public bool IsResolution { get; private set; }

		public string KnowledgeBaseId { get; private set; }

		public string HelpLoaderTopic { get; private set; }

		public string HelpLoaderModule { get; private set; }

		public string KnowledgeBaseLink { get; private set; }

		public DateTime FinishTime { get; private set; }

		public DiagnosticStatus CurrentStatus { get; private set; }

		/// <summary>
		/// Known issues are failures that have a description plus one way to act on them: a help
		/// topic, a KB id or resolution text.
		/// </summary>
		public bool IsKnownIssue
		{
			get { return _node.CurrentStatus == DiagnosticStatus.Failure && HasTroubleshootingInfo; }
		}

		/// <summary>
		/// Failures without troubleshooting info and all warnings fall here, so one node is never
		/// both known and possible.
		/// </summary>
		public bool IsPossibleIssue
		{
			get { return (_node.CurrentStatus == DiagnosticStatus.Failure || _node.CurrentStatus == DiagnosticStatus.Warning) && !IsKnownIssue; }
		}

		public bool IsKnownPreflightIssue
		{
			get
			{
				var failed = _node.CurrentStatus == DiagnosticStatus.Failure;
				// Severity is a string, so it is matched against the enum member's name.
				var blocking = _node.Severity == Enum.GetName(typeof (PreflightSuiteRole), PreflightSuiteRole.DependencyPreflight);
				return failed && blocking && HasTroubleshootingInfo;
			}
		}

		public bool IsPossiblePreflightIssue
		{
			get
			{
				var potentiallyFailed = _node.CurrentStatus == DiagnosticStatus.Failure || _node.CurrentStatus == DiagnosticStatus.Warning;
				var warning = _node.Severity == Enum.GetName(typeof(PreflightSuiteRole), PreflightSuiteRole.Preflight);
				var potentiallyBlocking = _node.Severity == Enum.GetName(typeof(PreflightSuiteRole), PreflightSuiteRole.DependencyPreflight);
				// Covers failed or warning nodes from preflight or dependency-preflight suites
				// that have troubleshooting info but are not already classed as known, such as a
				// warning in a dependency preflight.
				return !IsKnownPreflightIssue && potentiallyFailed && (warning || potentiallyBlocking) && HasTroubleshootingInfo;
			}
		}

		public ICommand GoToKBCommand
		{
			// Each read builds a new command that opens KnowledgeBaseLink through Process.Start.
			get { return new RelayCommand(anything => Process.Start(KnowledgeBaseLink)); }
		}

		public bool HasKnowledgeBaseLink
		{
			get { return !string.IsNullOrEmpty(KnowledgeBaseId); }
		}

		public bool HasHelperTopicModule
		{
			get { return !string.IsNullOrEmpty(HelpLoaderModule) && !string.IsNullOrEmpty(HelpLoaderTopic); }
		}

		public bool HasResolution
		{
			get { return HasHelperTopicModule || HasKnowledgeBaseLink || IsResolution; }
		}

		public bool HasDate
		{
			// A finish time equal to DateTime.MinValue counts as no date and leaves the discovered
			// section out of the tooltip.
			get { return FinishTime > DateTime.MinValue; }
		}

		private bool HasTroubleshootingInfo
		{
			get { return !string.IsNullOrEmpty(Description) && (HasHelperTopicModule || HasKnowledgeBaseLink || !string.IsNullOrEmpty(Resolution)); }
		}

		/// <summary>
		/// Builds up to four headed sections, each separated by a blank line, and drops any that
		/// are empty. An issue with only a name yields just its title line.
		/// </summary>
		private string GetTooltipText()
		{
			var steps = JoinNonempty(" ", Resolution, KbReferenceText);
			var discovered = HasDate ? AddHeaderForNonEmpty(Resources.Wizard_Issues_DiscoveredHeader, FinishTime.ToString(CultureInfo.CurrentCulture)) : null;
			return JoinNonempty(Environment.NewLine + Environment.NewLine,
				AddHeaderForNonEmpty(Resources.Wizard_Issues_TitleHeader, Name),
				AddHeaderForNonEmpty(Resources.Wizard_Issues_ResolutionHeader, steps),
				discovered,
				AddHeaderForNonEmpty(Resources.Wizard_Issues_DescriptionHeader, Description)
				);
		}

		private static string AddHeaderForNonEmpty(string header, string value)
		{
			return !string.IsNullOrEmpty(value) ? string.Format("{0}: {1}", header, value) : null;
		}

		/// <summary>
		/// With no child results, the node's own explanation is returned unchanged, even if null.
		/// Otherwise the non-empty texts are joined by line breaks, so parent "A" with children ""
		/// and "B" gives "A", a line break, then "B".
		/// </summary>
		private static string GetDescription(IDiagnosticResult diagResult)
		{
			if (diagResult.ChildResults == null || diagResult.ChildResults.Length == 0)
			{
				return diagResult.Explanation;
			}

			var builder = new StringBuilder();
			if (!string.IsNullOrEmpty(diagResult.Explanation))
			{
				builder.Append(diagResult.Explanation);
			}

			foreach (var childResult in diagResult.ChildResults)
			{
				if (!string.IsNullOrEmpty(childResult.Explanation))
				{
					if (builder.Length > 0)
					{
						builder.AppendLine();
					}

					builder.Append(childResult.Explanation);
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Mirrors GetDescription for resolution text. The result sets IsResolution and feeds both
		/// composite texts.
		/// </summary>
		private static string GetResolution(IDiagnosticResult diagResult)
		{
			if (diagResult.ChildResults == null || diagResult.ChildResults.Length == 0)
			{
				return diagResult.Resolution;
			}

			var builder = new StringBuilder();
			if (!string.IsNullOrEmpty(diagResult.Resolution))
			{
				builder.Append(diagResult.Resolution);
			}

			foreach (var childResult in diagResult.ChildResults)
			{
				if (!string.IsNullOrEmpty(childResult.Resolution))
				{
					if (builder.Length > 0)
					{
						builder.AppendLine();
					}

					builder.Append(childResult.Resolution);
				}
			}

			return builder.ToString();
		}

		private string KbReferenceText
		{
			get
			{
				// Shows the help-loader topic as the reference when there is one and falls back to
				// the KB id. Empty when no link was built.
				return !string.IsNullOrEmpty(KnowledgeBaseLink) ? Resources.Wizard_SeeKbTextPrefix + (HasHelperTopicModule ? HelpLoaderTopic : KnowledgeBaseId) + Resources.Wizard_SeeKbTextSuffix : string.Empty;
			}
		}

		private string JoinNonempty(string separator, params string[] texts)
		{
			// Null and empty parts are skipped, so no stray separators appear, and all-empty input
			// gives an empty string.
			return string.Join(separator, texts.Where(s => !string.IsNullOrEmpty(s)));
		}

		private string GetKbUrl()
		{
			if (!HasKnowledgeBaseLink)
			{
				return string.Empty;
			}


			var kbArticleFragment = !string.IsNullOrEmpty(_node.KnowledgeBaseArticleFragmentId) ? $"#{_node.KnowledgeBaseArticleFragmentId}" : string.Empty;


			// The UI culture's IETF tag, such as "en-US", picks the article language, and the
			// optional fragment jumps to a section.
			return $"https://www.docs-vendor.example/documentation/kbLoader.aspx?lang={Thread.CurrentThread.CurrentUICulture.IetfLanguageTag}&kb={KnowledgeBaseId}{kbArticleFragment}";
		}

		private string GetHelpLoaderUrl()
		{
			if (!HasHelperTopicModule)
			{
				return GetKbUrl();
			}

			return $"https://www.docs-vendor.example/documentation/helploader.aspx?lang={Thread.CurrentThread.CurrentUICulture.IetfLanguageTag}&module={HelpLoaderModule}&topic={HelpLoaderTopic}";
		}
	}
}
