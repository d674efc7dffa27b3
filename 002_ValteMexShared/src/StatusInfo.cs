/*
 * Keeps one process-wide table of status rows keyed by status id, and folds sets of statuses into
 * a single result. Init loads the shared dictionary once. It reads the given provider, or, if that
 * throws, the built-in table from StatusInfoData. It then adds the NotEvaluated row with id -1 and
 * records the lowest Ranking seen. GetStatus and every rollup read that table, so Init must run
 * before them; GetStatus throws while the table is empty. A lower Ranking means a worse status.
 * ChildStatusMap decides what a child contributes next to its parent node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ValteMex.Logging;
using Resources = ValteMex.Shared.Strings.Resources;

namespace ValteMex.Shared
{
    /// <summary>
    /// Supplies the rows Init loads; if two rows share an id, only the first one yielded is kept.
    /// </summary>
    public interface IStatusInfoProvider
    {
        IEnumerable<StatusInfo> GetStatusInfo();
    }

    /// <summary>
    /// One status row. Equality is by reference, since no Equals override exists, so Distinct in
    /// the rollups merges only the same instance, such as repeated GetStatus results. Sorting uses
    /// Ranking alone.
    /// </summary>
    [Serializable]
    public class StatusInfo : IComparable
    {
        /// <summary>
        /// Guards Clear and the loading in Init; GetStatus reads the dictionary without taking it.
        /// </summary>
        private static readonly object allStatuses_lock = new object();
        private static Dictionary<int, StatusInfo> allStatuses = new Dictionary<int, StatusInfo>();

        /// <summary>
        /// Hands out the live dictionary itself, so callers see later loads and can change the
        /// table.
        /// </summary>
        public static Dictionary<int, StatusInfo> AllStatuses => allStatuses;

        public const int WarningStatusId = 3;
        public const int DownStatusId = 2;
        public const int UpStatusId = 1;
        public const int UnknownStatusId = 0;
        public const int UnmanagedStatusId = 9;
        public const int UnpluggedStatusId = 10;
        public const int ExternalStatusId = 11;
        public const int UnreachableStatusId = 12;
        public const int CriticalStatusId = 14;
        public const int DisabledStatusId = 27;
        public const int ShutdownStatusId = 4;
        public const int TestingStatusId = 5;
        public const int DormantStatusId = 6;
        public const int NotPresentStatusId = 7;
        public const int LowerLayerDownStatusId = 8;
        public const int OtherCategoryStatusId = 29;
        public const int NotRunningStatusId = 30;

        public const int Online = 31;
        public const int OnBattery = 32;
        public const int OnSmartBoost = 33;
        public const int TimedSleeping = 34;
        public const int SoftwareBypass = 35;
        public const int Off = 36;
        public const int Rebooting = 37;
        public const int SwitchedBypass = 38;
        public const int HardwareFailureBypass = 39;
        public const int SleepingUntilPowerReturn = 40;
        public const int OnSmartTrim = 41;
        public const int EcoMode = 42;
        public const int HotStandBy = 43;
        public const int OnBatteryTest = 44;

        /// <summary>
        /// Fallback for unknown ids and empty rollups; it resolves through GetStatus, so the loaded
        /// table needs a row with id 0.
        /// </summary>
        public static StatusInfo NoObjectStatus => GetStatus(UnknownStatusId);
        /// <summary>
        /// Smallest Ranking found by Init, where 0 means not yet computed. With the built-in table
        /// it becomes 110, from the Down row. Clear does not reset it.
        /// </summary>
        public static int WorstStatusRanking = 0;

        /// <summary>
        /// After this, GetStatus throws until Init runs again, and the next Init reloads because
        /// the count is zero.
        /// </summary>
        public static void Clear()
        {
            lock (allStatuses_lock)
            {
                allStatuses.Clear();
            }
        }

        public static void Init(IStatusInfoProvider statusInfoProvider, Log log)
        {
            lock (allStatuses_lock)
            {
                // Fast exit when the table is already loaded, so repeated Init calls cost one lock
                // and leave the table unchanged.
                if (allStatuses.Count > 0)
                    return;
            }

            try
            {
                lock (allStatuses_lock)
                {
                    // Checked again under the lock because another thread may have loaded the
                    // table between the two lock blocks.
                    if (allStatuses.Count > 0)
                        return;
                    allStatuses.Clear();
                    // Rows are added as the provider yields them; the ContainsKey test skips later
                    // rows with an id already present.
                    foreach (var statusInfo in statusInfoProvider.GetStatusInfo())
                    {
                        if (!allStatuses.ContainsKey(statusInfo.StatusId))
                            allStatuses.Add(statusInfo.StatusId, statusInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows already added before the exception are discarded, because the next step
                // swaps in a whole new dictionary from the built-in table.
                log.WarnFormat("!Cannot read table 'StatusInfo'! Exception={0}", ex.Message);
                lock (allStatuses_lock)
                {
                    allStatuses = StatusInfoData.GetStatusData();
                }
            }

            // Added whichever source was used, so GetStatus(-1) works after Init. Add throws on an
            // existing key, so the provider must not yield id -1. Ranking 510 sits above Up's 500,
            // and the Ignored type keeps it out of worst and best rollups unless nothing else is
            // present.
            var statusInfo_notEvaluated = new StatusInfo()
            {
                StatusId = -1,
                StatusName = "NotEvaluated",
                ShortDescription = Resources.StatusDesc_NotEvaluated,
                RollupType = (int) RollupTypeEnum.Ignored,
                Ranking = 510,
                UiOrder = 510,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = 0, // unknown
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = OtherCategoryStatusId
            };
            allStatuses.Add(statusInfo_notEvaluated.StatusId, statusInfo_notEvaluated);

            // Keeps the minimum Ranking over all rows. For example, with the built-in table, Down
            // at 110 beats LowerLayerDown at 130 and Unreachable at 150, giving 110.
            foreach (var status in allStatuses.Values)
            {
                if (WorstStatusRanking == 0 || WorstStatusRanking > status.Ranking)
                    WorstStatusRanking = status.Ranking;
            }
        }


        /// <summary>
        /// Unknown ids fall back to the row with id 0 rather than throwing; only an empty or null
        /// table throws.
        /// </summary>
        public static StatusInfo GetStatus(int statusId)
        {
            if (allStatuses == null || allStatuses.Count == 0)
                throw new InvalidOperationException("Method Init must be called first!");

            return allStatuses.ContainsKey(statusId) ? allStatuses[statusId] : NoObjectStatus;
        }

        public int StatusId { get; set; }

        public string StatusName { get; set; }

        public string ShortDescription { get; set; }

        public int Ranking { get; set; }

        public int UiOrder { get; set; }

        public int RollupType { get; set; }

        /// <summary>
        /// Casts the stored int without checking; values outside the enum pass through and reach
        /// the default branches of the switches below.
        /// </summary>
        public RollupTypeEnum RollupTypeValue => (RollupTypeEnum) RollupType;

        public string IconPostfix { get; set; }

        public string Color { get; set; }

        /// <summary>
        /// Parsed on each read with ColorTranslator.FromHtml, which accepts names such as "gray" as
        /// well as "#RRGGBB" text.
        /// </summary>
        public Color ColorValue => ColorTranslator.FromHtml(Color);

        public string DefaultIconName { get; set; }

        /// <summary>
        /// Id that this status stands for when it appears as a child. SanitizeNodeChildStatus and
        /// the overlay rollup resolve it through GetStatus, where 0 means Unknown.
        /// </summary>
        public int ChildStatusMap { get; set; }

        public int? CategoryStatusMap { get; set; }

        public string DisplayProperties { get; set; }

        /// <summary>
        /// Builds a new object on each read, separate from the table row with id 1 and coloured
        /// "lightgreen" instead of the table's "green". Reference-based Distinct therefore treats
        /// it as a different status from GetStatus(1).
        /// </summary>
        public static StatusInfo UpStatus
        {
            get
            {
                return new StatusInfo()
                {
                    StatusId = UpStatusId,
                    StatusName = "Up",
                    ShortDescription = Resources.StatusDesc_Up,
                    RollupType = (int) RollupTypeEnum.Ok,
                    Ranking = 500,
                    UiOrder = 500,
                    Color = "lightgreen",
                    IconPostfix = "up",
                    ChildStatusMap = UpStatusId,
                    DefaultIconName = "Normal_32x32.png",
                    CategoryStatusMap = UpStatusId
                };
            }
        }

        /// <summary>
        /// Exists only after Init has added the -1 row; before Init, GetStatus throws.
        /// </summary>
        public static StatusInfo NotEvaluatedStatus => GetStatus(-1);

        /// <summary>
        /// Picks the rollup by method; Worst and any undefined enum value take the default branch.
        /// Every branch skips Ignored-type statuses unless nothing else is present.
        /// </summary>
        public static StatusInfo RollupStatus(IEnumerable<StatusInfo> statuses, EvaluationMethod evalMethod)
        {
            switch (evalMethod)
            {
                case EvaluationMethod.Mixed:
                    return RollupStatusMixed(statuses, true);

                case EvaluationMethod.Best:
                    return RollupStatusBest(statuses, true);
                default:
                    return RollupStatusWorst(statuses, true);
            }
        }

        /// <summary>
        /// Ids are resolved through GetStatus, so an unknown id counts as the Unknown row (id 0).
        /// </summary>
        public static int RollupStatus(IEnumerable<int> statuses, EvaluationMethod evalMethod)
        {
            return RollupStatus(statuses.Select(s => GetStatus(s)), evalMethod).StatusId;
        }

        public static int GroupRollupStatus(IEnumerable<int> statuses, EvaluationMethod evalMethod)
        {
            int[] myRolledStatuses = new[]
                {UpStatusId, WarningStatusId, UnknownStatusId, DownStatusId, CriticalStatusId};
            int[] specialRollupStatuses = new[] {TestingStatusId, ShutdownStatusId, UnpluggedStatusId, UnmanagedStatusId, ExternalStatusId};
            // With the built-in table, ids {4,4} give Shutdown, the only ignored row, so eval is
            // 4; all inputs are equal and special, so 4 is kept. Ids {4,5} give Testing, because
            // 480 is below 496; they differ, so 5 becomes Unknown (0). Ids {1,9} give Up, a
            // regular id, which returns at once.
            var eval = RollupStatus(statuses.Select(s => GetStatus(s)), evalMethod).StatusId;

            //If regular status, no need for further processing
            if (myRolledStatuses.Contains(eval))
                return eval;

            //Special statuses
            //If the none regular status is the same for every node in the
            //group, the rollup will take that status
            if (statuses.All(status => status == statuses.First() && specialRollupStatuses.Contains(status)))
                eval = statuses.First();
            else if (specialRollupStatuses.Contains(eval))
                eval = UnknownStatusId;

            return eval;
        }

        /// <summary>
        /// Returns the lowest-ranked status that is not Ignored, or the lowest-ranked Ignored one
        /// if all are Ignored. For example, {Up 500, Unknown 495 Ignored, Warning 220} gives
        /// Warning. Empty input gives NoObjectStatus.
        /// </summary>
        private static StatusInfo RollupStatusWorst(IEnumerable<StatusInfo> statuses, bool ignoreIgnored)
        {
            StatusInfo worst = null;
            StatusInfo worstIgnored = null;
            bool anyStatus = false;

            foreach (var status in statuses.Distinct())
            {
                anyStatus = true;

                var statusIsIgnored = ignoreIgnored && (status.RollupType == (int) RollupTypeEnum.Ignored);

                if (!statusIsIgnored && (worst == null || worst.Ranking > status.Ranking))
                {
                    worst = status;
                    // Down is the lowest-ranked row in the built-in table, so once it is found the
                    // scan stops early.
                    if (worst.StatusId == StatusInfo.DownStatusId)
                        break; // no need to find other worst statuses
                }

                if (statusIsIgnored)
                {
                    if (worstIgnored == null || worstIgnored.Ranking > status.Ranking)
                        worstIgnored = status;
                }
            }

            // The null-coalescing operator binds tighter than the conditional, so non-empty input
            // yields worst, or worstIgnored when every status was Ignored.
            return anyStatus ? worst ?? worstIgnored : NoObjectStatus;
        }

        /// <summary>
        /// Mirror of the worst rollup: it keeps the highest Ranking among statuses that are not
        /// Ignored. The loop stops at the first Up, so a higher-ranked Ok row such as Dormant (560)
        /// wins only if it comes before Up.
        /// </summary>
        private static StatusInfo RollupStatusBest(IEnumerable<StatusInfo> statuses, bool ignoreIgnored)
        {
            StatusInfo best = null;
            StatusInfo bestIgnored = null;
            bool anyStatus = false;

            foreach (var status in statuses.Distinct())
            {
                anyStatus = true;

                var statusIsIgnored = ignoreIgnored && (status.RollupType == (int) RollupTypeEnum.Ignored);

                if (!statusIsIgnored && (best == null || best.Ranking < status.Ranking))
                {
                    best = status;
                    if (best.StatusId == UpStatusId)
                        break; // no need to find other best statuses
                }

                if (statusIsIgnored)
                {
                    if (bestIgnored == null || bestIgnored.Ranking < status.Ranking)
                        bestIgnored = status;
                }
            }

            return anyStatus ? best ?? bestIgnored : NoObjectStatus;
        }

        /// <summary>
        /// Returns the lowest-ranked Warning-type status if one exists. Otherwise, when both Ok and
        /// Error types appear, it returns the Warning row (id 3). Otherwise it returns the worst
        /// status that is not Ignored, or the fallback. For example, {Up, Down} gives Warning,
        /// while {Down, Unreachable} gives Down at 110.
        /// </summary>
        private static StatusInfo RollupStatusMixed(IEnumerable<StatusInfo> statuses, bool ignoreIgnored)
        {
            bool hasUp = false;
            bool hasBad = false;
            StatusInfo warning = null;
            StatusInfo bad = null;
            StatusInfo ignored = null;
            bool anyStatus = false;

            foreach (var status in statuses.Distinct())
            {
                anyStatus = true;

                var statusIsIgnored = ignoreIgnored && (status.RollupType == (int) RollupTypeEnum.Ignored);

                if (!statusIsIgnored && (bad == null || bad.Ranking > status.Ranking))
                {
                    bad = status;
                }

                // The && binds tighter than ||, so the first status is always taken here even if
                // it is not Ignored. After that, only an Ignored status with a lower Ranking
                // replaces it.
                if (ignored == null || statusIsIgnored && ignored.Ranking > status.Ranking)
                {
                    ignored = status;
                }

                switch ((RollupTypeEnum) status.RollupType)
                {
                    case RollupTypeEnum.Warning:
                        if (warning == null || warning.Ranking > status.Ranking)
                            warning = status;
                        break;

                    case RollupTypeEnum.Error:
                        hasBad = true;
                        break;

                    case RollupTypeEnum.Ok:
                        hasUp = true;
                        break;
                }
            }

            if (!anyStatus) return NoObjectStatus;

            if (warning != null) return warning;
            // Needs the row with id 3 in the table; a missing id would fall back to the Unknown
            // row.
            if (hasBad && hasUp) return StatusInfo.GetStatus(StatusInfo.WarningStatusId);
            return bad ?? ignored;
        }

        /// <summary>
        /// Always uses the worst rollup with Ignored statuses counted, then maps the result to a
        /// plain Up, Warning or Down id through RollupToStatus.
        /// </summary>
        public static StatusInfo RollupChildStatus(IEnumerable<StatusInfo> statuses, EvaluationMethod evalMethod)
        {
            return RollupChildStatusWorst(statuses);
        }

        public static StatusInfo RollupChildStatusForOverlay(IEnumerable<StatusInfo> statuses, bool doMapping)
        {
            // Also takes this branch when the first element is null. The result is a fresh Up
            // object, not the table row.
            if (statuses.FirstOrDefault() == null) // no any child item is present
                return StatusInfo.UpStatus;

            // someone consumes this rollup with mapping, but the rollup needs non-mapped status internally,
            // so we use this rollup
            var res = RollupStatusWorst(statuses, false);
            if (!doMapping)
                return res;

            // With mapping, a Critical child becomes the Warning row and an Unreachable child
            // becomes Up, following their ChildStatusMap values in the built-in table.
            return StatusInfo.GetStatus(res.ChildStatusMap);
        }

        private static StatusInfo RollupChildStatusWorst(IEnumerable<StatusInfo> statuses)
        {
            // For example, the built-in LowerLayerDown (Error type) maps to Down (2), and Critical
            // (Warning type) maps to Warning (3).
            return StatusInfo.GetStatus(RollupToStatus(RollupStatusWorst(statuses, false))); 
        }

        /// <summary>
        /// Ignored-type statuses keep their own id. Any int outside the enum, such as 3, lands on
        /// Unknown (0).
        /// </summary>
        private static int RollupToStatus(StatusInfo status)
        {
            switch (status.RollupTypeValue)
            {
                case RollupTypeEnum.Ok:
                    return StatusInfo.UpStatusId;
                case RollupTypeEnum.Warning:
                    return StatusInfo.WarningStatusId;
                case RollupTypeEnum.Error:
                    return StatusInfo.DownStatusId;
                case RollupTypeEnum.Ignored:
                    return status.StatusId;
                default:
                    return StatusInfo.UnknownStatusId;
            }
        }

        /// <summary>
        /// Returns either the node alone or the node plus a child status to show with it. For
        /// example, node Up with child Critical: Critical maps to 3, so the result is [Up,
        /// Warning]. Node Shutdown becomes Unknown; a child whose ChildStatusMap is 0 then yields
        /// [Unknown] alone.
        /// </summary>
        public static StatusInfo[] SanitizeNodeChildStatus(StatusInfo nodeStatus, StatusInfo childStatus)
        {
            if (nodeStatus == null)
                throw new ArgumentNullException("nodeStatus");

            // Unreachable and Unmanaged nodes ignore their children statuses
            switch (nodeStatus.StatusId)
            {
                case StatusInfo.UnmanagedStatusId:
                case StatusInfo.UnreachableStatusId:
                    childStatus = null;
                    break;
                case StatusInfo.ShutdownStatusId:
                case StatusInfo.TestingStatusId:
                case StatusInfo.DormantStatusId:
                case StatusInfo.NotPresentStatusId:
                case StatusInfo.LowerLayerDownStatusId:
                    nodeStatus = StatusInfo.GetStatus(StatusInfo.UnknownStatusId);
                    break;
            }

            if (childStatus == null)
                return new[] {nodeStatus};

            // The IconPostfix test is case-insensitive; it covers rows such as Unknown, Dormant
            // and Misconfigured that share the "unknown" icon.
            if ("unknown".Equals(nodeStatus.IconPostfix, StringComparison.OrdinalIgnoreCase) && childStatus.ChildStatusMap == 0)
            {
                return new[] {nodeStatus};
            }

            // A child mapping to Up adds nothing. Maps to 0, 2 or 3 swap the child for that table
            // row. Any other map keeps the child as given.
            switch (childStatus.ChildStatusMap)
            {
                case UpStatusId:
                    return new[] {nodeStatus};
                case UnknownStatusId:
                case DownStatusId:
                case WarningStatusId:
                    childStatus = StatusInfo.GetStatus(childStatus.ChildStatusMap);
                    break;
                default:
                    break;
            }

            return new[] {nodeStatus, childStatus};
        }

        /// <summary>
        /// Compares Ranking only, so an ascending sort puts the worst statuses first.
        /// Non-StatusInfo arguments, including null, throw.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is StatusInfo)
            {
                var o = (StatusInfo) obj;
                return this.Ranking.CompareTo(o.Ranking);
            }
            throw new ArgumentException("object is not a StatusInfo");
        }

        public override string ToString()
        {
            return this.StatusName;
        }
    }

    public static class EvaluationMethodTranslationExtension
    {
        /// <summary>
        /// Keys are enum names compared case-insensitively, so "best" and "Best" resolve to the
        /// same localized text.
        /// </summary>
        private static readonly Dictionary<string, string> translations =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {EvaluationMethod.Mixed.ToString(), Resources.EvaluationMethod_Mixed},
                {EvaluationMethod.Best.ToString(), Resources.EvaluationMethod_Best},
                {EvaluationMethod.Worst.ToString(), Resources.EvaluationMethod_Worst}
            };

        public static string Localize(this EvaluationMethod value)
        {
            return LocalizeEvaluationMethod(value.ToString());
        }

        public static string LocalizeEvaluationMethodFromString(string enumValue)
        {
            return LocalizeEvaluationMethod(enumValue);
        }

        private static string LocalizeEvaluationMethod(string value)
        {
            // A name without a translation is returned unchanged instead of failing.
            return !translations.ContainsKey(value) ? value : translations[value];
        }
    }
}
