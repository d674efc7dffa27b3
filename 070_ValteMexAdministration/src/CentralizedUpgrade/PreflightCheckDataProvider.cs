/*
 * Turns each upgrade server's stored preflight-check JSON into progress figures and grouped
 * results. One path gives overall progress as an average over updatable servers. The other parses
 * the JSON of every server not in the NotUpdatable state, flags the main poller and finds issues
 * the servers share. Those shared issues are moved into one global group. Issue matching
 * throughout uses the nested CustomerIssueEqualityComparer, which compares names and flags rather
 * than object identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Installer.AuxiliarySuites;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;


namespace ValteMex.Administration.CentralizedUpgrade
{
    /// <summary>
    /// Keeps no mutable state of its own: every call re-reads the servers and re-parses their JSON.
    /// </summary>
    public class PreflightCheckDataProvider : IPreflightCheckDataProvider
    {
        /// <summary>
        /// Dictionary key of the synthetic group that holds shared issues; it is the only key
        /// without the "Hostname: " prefix.
        /// </summary>
        public const string GlobalResultGroup = "Common issues for all servers";
        /// <summary>
        /// Passed through the translator to name the synthetic issue added when a server's
        /// preflight stage failed.
        /// </summary>
        public const string PreflightCheckFailedToFinish = "Preflight checks failed to finish";

        private readonly ICentralizedUpgradeServersProvider centralizedUpgradeServersProvider;
        private readonly ITranslator translator;

        public PreflightCheckDataProvider(ICentralizedUpgradeServersProvider centralizedUpgradeServersProvider, ITranslator translator)
        {
            Require.NotNull(centralizedUpgradeServersProvider, nameof(centralizedUpgradeServersProvider));
            Require.NotNull(translator, nameof(translator));

            this.centralizedUpgradeServersProvider = centralizedUpgradeServersProvider;
            this.translator = translator;
        }

        /// <summary>
        /// Averages per-server percentages over Updatable servers with integer division, so servers
        /// at 100, 100 and 1 give 201 / 3 = 67. With no updatable servers the result is 100, so an
        /// empty selection reads as finished.
        /// </summary>
        public int GetProgress(ICollection<InstallationSessionOrionServer> servers)
        {
            Require.NotNull(servers);

            var acceptedServers = servers.Where(server => server.PreInstallState == OrionServerPreInstallState.Updatable).ToArray();

            if (acceptedServers.Length == 0)
            {
                return 100;
            }

            return acceptedServers.Select(GetServerPercentage).Sum(progress => progress) / acceptedServers.Length;
        }

        /// <summary>
        /// Reads only the stored JSON, so the synthetic failure issue from
        /// AppendPreflightCheckFailedIfNeeded is not seen here. When the issue list is null, the
        /// null-conditional comparison to true yields false.
        /// </summary>
        public bool IsBlockedByPreflightCheck(InstallationSessionOrionServer server)
        {
            if (string.IsNullOrEmpty(server.PreflightChecks))
            {
                return false;
            }

            return GetProgress(server).CustomerIssues?.Any(issue => issue.IsKnownUpgradeIssue) == true;
        }

        /// <summary>
        /// Main poller marking runs on the parsed progress objects before common issues are found,
        /// and those objects' issue lists are later trimmed in place. Keys are "Hostname: " plus
        /// the server name, so two servers with the same name make ToDictionary or Add throw.
        /// </summary>
        public Dictionary<string, DiagnosticsProgress> GetPreflightCheckResults()
        {
            var preflightChecks = ExtractPreflightCheckData();
            MarkMainPollerIssues(preflightChecks);
            var commonIssues = GetCommonIssuesNames(preflightChecks);

            if (commonIssues.IsNullOrEmpty())
            {
                return preflightChecks.ToDictionary(GetNameWithPrefix, item => item.Value);
            }

            return CreatePreflightCheckResultsWithGlobalGroup(preflightChecks, commonIssues);
        }

        /// <summary>
        /// Flags the first main poller that is not high-availability. The default-pair comparison
        /// catches the case where no such server exists. The null check skips a server whose JSON
        /// produced no progress object.
        /// </summary>
        private static void MarkMainPollerIssues(Dictionary<InstallationSessionOrionServer, DiagnosticsProgress> preflightChecks)
        {
            var orionServer = preflightChecks.FirstOrDefault(x => x.Key.Type == OrionServerType.MainPoller && !x.Key.IsHighAvailability);
            
            if (!orionServer.Equals(default(KeyValuePair<InstallationSessionOrionServer, DiagnosticsProgress>)) && orionServer.Value != null)
            {
                preflightChecks[orionServer.Key].IsMainPollerIssue = true;
            }
        }

        /// <summary>
        /// The global group is added first, then each server group with the shared issues filtered
        /// out. The filtering replaces CustomerIssues on the same DiagnosticsProgress instances
        /// held in oldGroups.
        /// </summary>
        private Dictionary<string, DiagnosticsProgress> CreatePreflightCheckResultsWithGlobalGroup(Dictionary<InstallationSessionOrionServer, DiagnosticsProgress> oldGroups, ICustomerIssue[] commonIssues)
        {
            var commonIssues1 = CreateGlobalPreflightCheckGroup(oldGroups, commonIssues);
            var newGroups = new Dictionary<string, DiagnosticsProgress>
            {
                { commonIssues1.Key, commonIssues1.Value }
            };

            foreach (var oldGroup in oldGroups)
            {
                if (oldGroup.Value?.CustomerIssues != null)
                {
                    oldGroup.Value.CustomerIssues = RemoveCommonIssues(commonIssues, oldGroup);
                }
                newGroups.Add(GetNameWithPrefix(oldGroup), oldGroup.Value);
            }

            return newGroups;
        }

        private static string GetNameWithPrefix(KeyValuePair<InstallationSessionOrionServer, DiagnosticsProgress> server) => "Hostname: " + server.Key.Name;

        private ICustomerIssue[] RemoveCommonIssues(ICustomerIssue[] commonIssues, KeyValuePair<InstallationSessionOrionServer, DiagnosticsProgress> server) =>
            server.Value.CustomerIssues.Where(issue => !commonIssues.Contains(issue, new CustomerIssueEqualityComparer())).ToArray();

        /// <summary>
        /// Each common issue is swapped for the matching instance from the first server in
        /// dictionary order that carries it, so the global group shows that server's full details.
        /// First always finds a match, because every common issue was taken from one of these
        /// servers. The group itself is built as a succeeded result at 100 percent.
        /// </summary>
        private KeyValuePair<string, DiagnosticsProgress> CreateGlobalPreflightCheckGroup(Dictionary<InstallationSessionOrionServer, DiagnosticsProgress> preflightChecks, ICustomerIssue[] commonIssues)
        {
            var commonIssuesFromPreflight = commonIssues.Select(commonIssue => preflightChecks.First(server => DoesServerHasIssue(server, commonIssue)).Value.CustomerIssues.First(serverIssue => AreIssuesEquals(serverIssue, commonIssue))).ToArray();

            return new KeyValuePair<string, DiagnosticsProgress>(
                GlobalResultGroup,
                new DiagnosticsProgress
                {
                    Percent = 100,
                    IsGlobalIssue = true,
                    Status = ProgressStatus.Succeeded,
                    Message = string.Empty,
                    CustomerIssues = commonIssuesFromPreflight
                });
        }

        private bool AreIssuesEquals(ICustomerIssue serverIssue, ICustomerIssue commonIssue)
            => new CustomerIssueEqualityComparer().Equals(serverIssue, commonIssue);

        private bool DoesServerHasIssue(KeyValuePair<InstallationSessionOrionServer, DiagnosticsProgress> server, ICustomerIssue commonIssue)
            => server.Value?.CustomerIssues != null && server.Value.CustomerIssues.Any(serverIssue => AreIssuesEquals(serverIssue, commonIssue));

        /// <summary>
        /// Gathers issues from Updatable servers, groups them by name and keeps one representative
        /// issue per sub-group that IssuesAreCommon accepts. Servers in other states still get
        /// their own groups but do not count toward the server total.
        /// </summary>
        private ICustomerIssue[] GetCommonIssuesNames(Dictionary<InstallationSessionOrionServer, DiagnosticsProgress> preflightChecks)
        {
            var accessibleServers = preflightChecks.Where(server => server.Key.PreInstallState == OrionServerPreInstallState.Updatable).ToArray();
            return accessibleServers
                .Where(server => server.Key.PreInstallState == OrionServerPreInstallState.Updatable)
                .SelectMany(server => server.Value?.CustomerIssues ?? Enumerable.Empty<ICustomerIssue>())
                .GroupBy(issue => issue.Name)
                .SelectMany(group => IssuesAreCommon(group, accessibleServers.Length))
                .Select(issueGroup => issueGroup.Key)
                .ToArray();
        }

        /// <summary>
        /// issueCount counts occurrences, not distinct servers. With three servers, an issue X
        /// reported identically by all three forms one sub-group of 3 and is common. If one copy
        /// differs in IsError, the sub-groups are 2 and 1, and neither is kept unless it holds a
        /// Configuration or Confirmation issue.
        /// </summary>
        private static IEnumerable<IGrouping<ICustomerIssue, ICustomerIssue>> IssuesAreCommon(IGrouping<string, ICustomerIssue> issues, int serverCount)
        {
            var issueCount = issues.Count();

            // Requiring more than one occurrence keeps a lone issue on a lone server out of the
            // global group.
            if (issueCount >= serverCount && issueCount != 1)
            {
                return issues.GroupBy(issue => issue, new CustomerIssueEqualityComparer())
                    .Where(subGroup => subGroup.Count() == serverCount || subGroup.Any(IsIssueConfirmationOrConfiguration));
            }

            // With fewer occurrences than servers, one Configuration or Confirmation issue of this
            // name, when more than one server is counted, makes every variant of the name common,
            // even one reported by a single server.
            if (issues.Any(IsIssueConfirmationOrConfiguration) && serverCount > 1)
            {
                return issues.Distinct().GroupBy(issue => issue, new CustomerIssueEqualityComparer());
            }

            return Enumerable.Empty<IGrouping<ICustomerIssue, ICustomerIssue>>();
        }

        /// <summary>
        /// Servers that are equal under the server type's own equality collapse into one entry that
        /// keeps the first JSON string. Ordering by name sets the insertion order that
        /// CreateGlobalPreflightCheckGroup follows when it picks a server for each issue.
        /// </summary>
        private Dictionary<InstallationSessionOrionServer, DiagnosticsProgress> ExtractPreflightCheckData() =>
            centralizedUpgradeServersProvider.GetServers().Where(x => x.PreInstallState != OrionServerPreInstallState.NotUpdatable)
                .GroupBy(item => item, item => item.PreflightChecks)
                .OrderBy(item => item.Key.Name)
                .ToDictionary(item => item.Key, item => ProcessPreflightCheckResults(item.Key, item.FirstOrDefault()));

        private DiagnosticsProgress ProcessPreflightCheckResults(InstallationSessionOrionServer server, string results)
        {
            // A null string becomes an empty one before deserializing. The resulting progress may
            // be null, which AppendPreflightCheckFailedIfNeeded tolerates.
            return AppendPreflightCheckFailedIfNeeded(server, JsonConvert.DeserializeObject<DiagnosticsProgress>(results ?? "", new DiagnosticsProgressJsonConverter()));
        }

        /// <summary>
        /// A failed or canceled preflight stage counts as 100 and a server without results as 0.
        /// Otherwise the stored Percent is cast to int and clamped to 0..100, so 150 becomes 100
        /// and -5 becomes 0.
        /// </summary>
        private int GetServerPercentage(InstallationSessionOrionServer server)
        {
            int percent;
            if (PreflightCheckFailed(server) || PreflightCheckCanceled(server))
            {
                percent = 100;
            }
            else if (string.IsNullOrEmpty(server.PreflightChecks))
            {
                percent = 0;
            }
            else
            {
                percent = (int)GetProgress(server).Percent;
            }
            return GetValidPercentageValue(percent);
        }

        private static bool IsIssueConfirmationOrConfiguration(ICustomerIssue customerIssue)
        {
            return customerIssue.Severity.EqualsIgnoreCase(IssueSeverity.Configuration) ||
                customerIssue.Severity.EqualsIgnoreCase(IssueSeverity.Confirmation);
        }

        private int GetValidPercentageValue(int providedValue) => Math.Min(Math.Max(providedValue, 0), 100);

        private bool PreflightCheckFailed(InstallationSessionOrionServer server)
            => server.Stage == OrionServerStage.PreflightCheck && server.StageProgress == OrionServerStageProgress.Failed;

        private bool PreflightCheckCanceled(InstallationSessionOrionServer server)
            => server.Stage == OrionServerStage.PreflightCheck && server.StageProgress == OrionServerStageProgress.Canceled;

        /// <summary>
        /// Parses the JSON afresh on each call; both callers first rule out an empty string.
        /// </summary>
        private DiagnosticsProgress GetProgress(InstallationSessionOrionServer server) => JsonConvert.DeserializeObject<DiagnosticsProgress>(server.PreflightChecks, new DiagnosticsProgressJsonConverter());

        /// <summary>
        /// Only a failed stage, not a canceled one, gets the synthetic issue, flagged as an error
        /// and a known upgrade issue. Union merges it with any parsed issues and also drops
        /// duplicates among them under the issues' default equality.
        /// </summary>
        private DiagnosticsProgress AppendPreflightCheckFailedIfNeeded(InstallationSessionOrionServer server, DiagnosticsProgress diagnosticsProgress)
        {
            if (PreflightCheckFailed(server))
            {
                var issues = new ICustomerIssue[]
                {
                    new CustomerIssue
                    {
                        IsKnownUpgradeIssue = true, 
                        IsPossibleIssue = true,
                        IsError = true,
                        Name = this.translator.Translate(PreflightCheckFailedToFinish),
                        Description = this.translator.Translate("We were unable to recieve proper communication from server."),
                        Resolution = this.translator.Translate("Ensure that ValteMex Administration service is running on machine."), 
                        FinishTime = DateTime.Now,
                    }
                };
                // A failed server whose JSON gave no progress still gets an object to carry the
                // synthetic issue.
                diagnosticsProgress = diagnosticsProgress ?? new DiagnosticsProgress();
                diagnosticsProgress.CustomerIssues = diagnosticsProgress.CustomerIssues == null ? issues : diagnosticsProgress.CustomerIssues.Union(issues).ToArray();
            }
            return diagnosticsProgress;
        }

        /// <summary>
        /// Two issues match when the name and all six flags agree. Severity, description and other
        /// fields are ignored, so wording differences between servers do not block grouping.
        /// </summary>
        private class CustomerIssueEqualityComparer : IEqualityComparer<ICustomerIssue>
        {
            public bool Equals(ICustomerIssue x, ICustomerIssue y)
            {
                if (x == y)
                {
                    return true;
                }
                if (x == null || y == null)
                {
                    return false;
                }
                return x.Name == y.Name &&
                       x.IsError == y.IsError &&
                       x.IsKnownIssue == y.IsKnownIssue &&
                       x.IsWarning == y.IsWarning &&
                       x.IsPossibleIssue == y.IsPossibleIssue &&
                       x.IsKnownUpgradeIssue == y.IsKnownUpgradeIssue &&
                       x.IsPossibleUpgradeIssue == y.IsPossibleUpgradeIssue;
            }

            /// <summary>
            /// Hashes the same fields Equals compares, each with its own weight. A null issue or a
            /// null Name throws here, so issues grouped with this comparer need a Name.
            /// </summary>
            public int GetHashCode(ICustomerIssue obj)
            {
                return 17 * obj.Name.GetHashCode() +
                       13 * obj.IsError.GetHashCode() +
                       11 * obj.IsWarning.GetHashCode() +
                       7 * obj.IsKnownIssue.GetHashCode() +
                       5 * obj.IsPossibleIssue.GetHashCode() +
                       3 * obj.IsKnownUpgradeIssue.GetHashCode() +
                       2 * obj.IsPossibleUpgradeIssue.GetHashCode();
            }
        }
    }
}
