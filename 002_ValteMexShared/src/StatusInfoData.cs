/*
 * Defines how a status counts in a rollup and which rollup to run, and builds the built-in status
 * table that StatusInfo.Init uses when its provider throws. GetStatusData creates a new dictionary
 * on each call, keyed by StatusId. Dictionary.Add throws on a repeated key, so every row here
 * needs a distinct id. Each row pairs a Ranking that drives rollups (lower is worse) with a
 * separate UiOrder, a RollupType and a ChildStatusMap. The NotEvaluated row with id -1 is not
 * here; Init adds it afterwards.
 */
using System.Collections.Generic;
using ValteMex.Shared.Strings;

namespace ValteMex.Shared
{
    /// <summary>
    /// Stored on StatusInfo as a plain int. The worst and best rollups skip Ignored rows when
    /// asked. RollupToStatus maps Ok to 1, Warning to 3, Error to 2, Ignored to the row's own id,
    /// and anything else to 0.
    /// </summary>
    public enum RollupTypeEnum
    {
        Ok = 0,
        Warning = 1,
        /// <summary>
        /// In the mixed rollup an Error-type row together with an Ok-type row produces the Warning
        /// row.
        /// </summary>
        Error = 2,
        /// <summary>
        /// No member has the value 3, so an int 3 read from a row matches none of the cases and
        /// falls to default branches.
        /// </summary>
        Ignored = 4
    }


    /// <summary>
    /// Chooses the branch in StatusInfo.RollupStatus. Worst shares the default branch with any
    /// undefined value.
    /// </summary>
    public enum EvaluationMethod
    {
        Mixed = 0,
        Worst = 1,
        Best = 2
    }

    /// <summary>
    /// Holds only the built-in table and has no state; it has the default internal access.
    /// </summary>
    class StatusInfoData
    {
        /// <summary>
        /// Every row sets Color from a System.Drawing colour name lowercased, so Color.Gray yields
        /// "gray", which ColorValue parses back.
        /// </summary>
        internal static Dictionary<int, StatusInfo> GetStatusData()
        {
            Dictionary<int, StatusInfo> list = new Dictionary<int, StatusInfo>();
            // Unknown is the target of GetStatus for missing ids and of NoObjectStatus, so this
            // row must stay. It is Ignored with Ranking 495 and ChildStatusMap 0.
            // DisplayProperties is kept as raw JSON text with textcell and pie sections; nothing
            // in these files parses it.
            StatusInfo statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.UnknownStatusId,
                StatusName = "Unknown",
                ShortDescription = Resources.StatusDesc_Unknown,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 495,
                UiOrder = 495,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.UnknownStatusId,
                DisplayProperties = "{ \"textcell\": { \"fore\": \"#a4a2a3\", \"back\": \"#f2f2f2\", \"weight\": \"bold\" }, \"pie\": { \"back\": \"#969696\" } }"
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Up ranks 500 and is Ok-type. The best rollup stops at the first row with this id,
            // and a child mapping here adds nothing next to its node.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.UpStatusId,
                StatusName = "Up",
                ShortDescription = Resources.StatusDesc_Up,
                RollupType = (int)RollupTypeEnum.Ok,
                Ranking = 500,
                UiOrder = 500,
                Color = System.Drawing.Color.Green.Name.ToLower(),
                IconPostfix = "up",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.UpStatusId,
                DisplayProperties = "{ \"textcell\": { \"fore\": \"#72c56a\", \"back\": \"#e9f2d8\", \"weight\": \"bold\" }, \"pie\": { \"back\": \"#77bd2d\" } }"
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Down's Ranking of 110 is the lowest in this table. It becomes WorstStatusRanking
            // after Init, and the worst rollup stops scanning when it reaches this row.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.DownStatusId,
                StatusName = "Down",
                ShortDescription = Resources.StatusDesc_Down,
                RollupType = (int)RollupTypeEnum.Error,
                Ranking = 110,
                UiOrder = 110,
                Color = System.Drawing.Color.Red.Name.ToLower(),
                IconPostfix = "down",
                ChildStatusMap = StatusInfo.DownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.DownStatusId,
                DisplayProperties = "{ \"textcell\": { \"fore\": \"#c02c2f\", \"back\": \"#deb3b8\", \"weight\": \"bold\" }, \"pie\": { \"back\": \"#FF0000\" } }"
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Warning ranks 220 and is Warning-type. The mixed rollup returns this row by id when
            // both Ok and Error rows appear, and RollupToStatus maps every Warning-type row here.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.WarningStatusId,
                StatusName = "Warning",
                ShortDescription = Resources.StatusDesc_Warning,
                RollupType = (int)RollupTypeEnum.Warning,
                Ranking = 220,
                UiOrder = 220,
                Color = System.Drawing.Color.Yellow.Name.ToLower(),
                IconPostfix = "warning",
                ChildStatusMap = StatusInfo.WarningStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.WarningStatusId,
                DisplayProperties = "{ \"textcell\": { \"fore\": \"#fbb467\", \"back\": \"#fff6c7\", \"weight\": \"bold\" }, \"pie\": { \"back\": \"#FFCC33\" } }"
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Shutdown is Ignored at 496. As a node status, SanitizeNodeChildStatus replaces it
            // with Unknown. Its ChildStatusMap is Up, so as a child it adds nothing.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.ShutdownStatusId,
                StatusName = "Shutdown",
                ShortDescription = Resources.StatusDesc_Shutdown,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 496,
                UiOrder = 496,
                Color = System.Drawing.Color.DarkGray.Name.ToLower(),
                IconPostfix = "shutdown",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.ShutdownStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Testing ranks 480 for rollups but has UiOrder 680, so display order and severity
            // differ. In the worst rollup, among Ignored rows, Testing beats Shutdown (496), as
            // traced in GroupRollupStatus.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.TestingStatusId,
                StatusName = "Testing",
                ShortDescription = Resources.StatusDesc_Testing,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 480,
                UiOrder = 680,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "testing",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Dormant is Ok-type with Ranking 560, above Up. A node in this status is shown as
            // Unknown by SanitizeNodeChildStatus. As a child it maps to Unknown (0).
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.DormantStatusId,
                StatusName = "Dormant",
                ShortDescription = Resources.StatusDesc_Dormant,
                RollupType = (int)RollupTypeEnum.Ok,
                Ranking = 560,
                UiOrder = 560,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // NotPresent is Ignored at 470, with UiOrder 670 and the "blank" icon. As a node it is
            // replaced by Unknown; as a child it maps to Up and adds nothing.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.NotPresentStatusId,
                StatusName = "NotPresent",
                ShortDescription = Resources.StatusDesc_NotPresent,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 470,
                UiOrder = 670,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "blank",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // LowerLayerDown is Error-type at 130, so RollupToStatus turns it into Down, while its
            // CategoryStatusMap points at Warning. Its UiOrder of 670 matches NotPresent. As a
            // node it becomes Unknown.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.LowerLayerDownStatusId,
                StatusName = "LowerLayerDown",
                ShortDescription = Resources.StatusDesc_LowerLayerDown,
                RollupType = (int)RollupTypeEnum.Error,
                Ranking = 130,
                UiOrder = 670,
                Color = System.Drawing.Color.Red.Name.ToLower(),
                IconPostfix = "updown",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.WarningStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Unmanaged is Ignored at 499, the highest Ranking among the Ignored rows here. As a
            // node it makes SanitizeNodeChildStatus drop the child entirely.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.UnmanagedStatusId,
                StatusName = "Unmanaged",
                ShortDescription = Resources.StatusDesc_Unmanaged,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 499,
                UiOrder = 699,
                Color = System.Drawing.Color.DarkBlue.Name.ToLower(),
                IconPostfix = "unmanaged",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Unplugged shares Ranking 498 with NotRunning. The rollups compare strictly, so on a
            // tie the first one seen is kept. It is one of GroupRollupStatus's special ids.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.UnpluggedStatusId,
                StatusName = "Unplugged",
                ShortDescription = Resources.StatusDesc_Unplugged,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 498,
                UiOrder = 698,
                Color = System.Drawing.Color.LightBlue.Name.ToLower(),
                IconPostfix = "unplugged",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // External is Ignored at 440, the lowest Ranking of the Ignored rows, so the worst
            // rollup over Ignored-only input prefers it. GroupRollupStatus treats it as special.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.ExternalStatusId,
                StatusName = "External",
                ShortDescription = Resources.StatusDesc_External,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 440,
                UiOrder = 640,
                Color = System.Drawing.Color.Purple.Name.ToLower(),
                IconPostfix = "external",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Unreachable is Error-type at 150 with UiOrder 497. As a node it drops its child in
            // SanitizeNodeChildStatus. As a child it maps to Up, so it adds nothing there even
            // though RollupToStatus would call it Down.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.UnreachableStatusId,
                StatusName = "Unreachable",
                ShortDescription = Resources.StatusDesc_Unreachable,
                RollupType = (int)RollupTypeEnum.Error,
                Ranking = 150,
                UiOrder = 497,
                Color = System.Drawing.Color.Black.Name.ToLower(),
                IconPostfix = "unreachable",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.UnreachableStatusId,
                DisplayProperties = "{ \"textcell\": { \"fore\": \"#EEEEEE\", \"back\": \"#535353\", \"weight\": \"bold\" }, \"pie\": { \"back\": \"#323232\" } }"
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Critical is Warning-type at 210, below Warning's 220, so worst and mixed rollups
            // prefer it over Warning. As a child or through RollupToStatus it becomes the Warning
            // row, so a Critical child appears as Warning.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.CriticalStatusId,
                StatusName = "Critical",
                ShortDescription = Resources.StatusDesc_Critical,
                RollupType = (int)RollupTypeEnum.Warning,
                Ranking = 210,
                UiOrder = 210,
                Color = System.Drawing.Color.Orange.Name.ToLower(),
                IconPostfix = "critical",
                ChildStatusMap = StatusInfo.WarningStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.CriticalStatusId,
                DisplayProperties = "{ \"textcell\": { \"fore\": \"#e73540\", \"back\": \"#feebed\", \"weight\": \"bold\" }, \"pie\": { \"back\": \"#8B0000\" } }"
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // PartlyAvailable uses the literal id 15, as no constant exists for it. It is
            // Warning-type at 230, so among Warning-type rows only Critical and Warning rank
            // worse.
            statusInfo = new StatusInfo()
            {
                StatusId = 15,
                StatusName = "PartlyAvailable",
                ShortDescription = Resources.StatusDesc_PartlyAvailable,
                RollupType = (int) RollupTypeEnum.Warning,
                Ranking = 230,
                UiOrder = 230,
                Color = System.Drawing.Color.Yellow.Name.ToLower(),
                IconPostfix = "warning",
                ChildStatusMap = StatusInfo.WarningStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.WarningStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Misconfigured is Warning-type at 240 but maps to Unknown as a child. Under a node
            // whose IconPostfix is "unknown", SanitizeNodeChildStatus returns that node alone.
            statusInfo = new StatusInfo()
            {
                StatusId = 16,
                StatusName = "Misconfigured",
                ShortDescription = Resources.StatusDesc_Misconfigured,
                RollupType = (int) RollupTypeEnum.Warning,
                Ranking = 240,
                UiOrder = 240,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.UnknownStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Undefined is Warning-type at 250 with the "unknown" icon and a child map of 0, so it
            // behaves like Misconfigured in SanitizeNodeChildStatus.
            statusInfo = new StatusInfo()
            {
                StatusId = 17,
                StatusName = "Undefined",
                ShortDescription = Resources.StatusDesc_Undefined,
                RollupType = (int) RollupTypeEnum.Warning,
                Ranking = 250,
                UiOrder = 250,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Unconfirmed is Warning-type at 270. Unlike the two rows above, it maps to Warning as
            // a child, despite sharing the "unknown" icon.
            statusInfo = new StatusInfo()
            {
                StatusId = 19,
                StatusName = "Unconfirmed",
                ShortDescription = Resources.StatusDesc_Unconfirmed,
                RollupType = (int) RollupTypeEnum.Warning,
                Ranking = 270,
                UiOrder = 270,
                Color = System.Drawing.Color.Yellow.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.WarningStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Active is Ok-type at 540 with the Up icon and colour. It maps to Up as a child and
            // carries Up as its category.
            statusInfo = new StatusInfo()
            {
                StatusId = 22,
                StatusName = "Active",
                ShortDescription = Resources.StatusDesc_Active,
                RollupType = (int)RollupTypeEnum.Ok,
                Ranking = 540,
                UiOrder = 540,
                Color = System.Drawing.Color.Green.Name.ToLower(),
                IconPostfix = "up",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.UpStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Inactive is Ok-type at 570 but grey, with the "unknown" icon. It still maps to Up as
            // a child, so it adds nothing next to its node.
            statusInfo = new StatusInfo()
            {
                StatusId = 24,
                StatusName = "Inactive",
                ShortDescription = Resources.StatusDesc_Inactive,
                RollupType = (int) RollupTypeEnum.Ok,
                Ranking = 570,
                UiOrder = 570,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Expired is Ok-type at 580, the highest Ranking in this table. It maps to Up as a
            // child and belongs to the OtherCategory group.
            statusInfo = new StatusInfo()
            {
                StatusId = 25,
                StatusName = "Expired",
                ShortDescription = Resources.StatusDesc_Expired,
                RollupType = (int)RollupTypeEnum.Ok,
                Ranking = 580,
                UiOrder = 580,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // MonitoringDisabled is Ignored at 450 with UiOrder 650. As a child it maps to
            // Unknown, which SanitizeNodeChildStatus swaps for the Unknown row.
            statusInfo = new StatusInfo()
            {
                StatusId = 26,
                StatusName = "MonitoringDisabled",
                ShortDescription = Resources.StatusDesc_MonitoringDisabled,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 450,
                UiOrder = 650,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Disabled is Ignored at 460 with UiOrder 660. It uses its own "disabled" icon and
            // maps to Unknown as a child.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.DisabledStatusId,
                StatusName = "Disabled",
                ShortDescription = Resources.StatusDesc_Disabled,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 460,
                UiOrder = 660,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "disabled",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // NotLicensed is Ignored at 490 with UiOrder 690. It maps to Unknown as a child.
            statusInfo = new StatusInfo()
            {
                StatusId = 28,
                StatusName = "NotLicensed",
                ShortDescription = Resources.StatusDesc_NotLicensed,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 490,
                UiOrder = 690,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "unknown",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // OtherCategory is the group that many CategoryStatusMap values point to. Its
            // ShortDescription is the fixed text "Other" rather than a resource string. Its
            // UiOrder of 1000 is the largest here, and its Ranking is 497.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.OtherCategoryStatusId,
                StatusName = "OtherCategory",
                ShortDescription = "Other",
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 497,
                UiOrder = 1000,
                Color = System.Drawing.Color.Gray.Name.ToLower(),
                IconPostfix = "other",
                ChildStatusMap = StatusInfo.UnknownStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId,
                DisplayProperties = "{ \"textcell\": { \"fore\": \"#185898\", \"back\": \"#e8f2ff\", \"weight\": \"bold\" }, \"pie\": { \"back\": \"99CCFF\" } }"
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // NotRunning is Ignored at 498, tied with Unplugged, and shares Unmanaged's UiOrder of
            // 699. It maps to Up as a child.
            statusInfo = new StatusInfo()
            {
                StatusId = StatusInfo.NotRunningStatusId,
                StatusName = "NotRunning",
                ShortDescription = Resources.StatusDesc_NotRunning,
                RollupType = (int)RollupTypeEnum.Ignored,
                Ranking = 498,
                UiOrder = 699,
                Color = System.Drawing.Color.LightBlue.Name.ToLower(),
                IconPostfix = "notrunning",
                ChildStatusMap = StatusInfo.UpStatusId,
                DefaultIconName = "Normal_32x32.png",
                CategoryStatusMap = StatusInfo.OtherCategoryStatusId
            };
            list.Add(statusInfo.StatusId, statusInfo);

            // Init assigns this dictionary directly as the shared table, and then adds the -1 row
            // to it.
            return list;
        }
    }
}
