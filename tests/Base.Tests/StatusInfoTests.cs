using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Shared;
using Xunit;

namespace Base.Tests
{
    public class StatusInfoTests
    {
        private class FailingProvider : IStatusInfoProvider
        {
            public IEnumerable<StatusInfo> GetStatusInfo()
            {
                throw new InvalidOperationException("no database");
            }
        }

        private static void InitFromFallbackTable()
        {
            StatusInfo.Clear();
            StatusInfo.Init(new FailingProvider(), new Log());
        }

        [Fact]
        public void RollupsOverBuiltInTable()
        {
            InitFromFallbackTable();
            int[] upDown = { StatusInfo.UpStatusId, StatusInfo.DownStatusId };

            Assert.Equal(StatusInfo.DownStatusId, StatusInfo.RollupStatus(upDown, EvaluationMethod.Worst));
            Assert.Equal(StatusInfo.UpStatusId, StatusInfo.RollupStatus(upDown, EvaluationMethod.Best));
            Assert.Equal(StatusInfo.WarningStatusId, StatusInfo.RollupStatus(upDown, EvaluationMethod.Mixed));
            Assert.Equal(StatusInfo.CriticalStatusId,
                StatusInfo.RollupStatus(new[] { StatusInfo.DownStatusId, StatusInfo.CriticalStatusId }, EvaluationMethod.Mixed));
            // Ignored Unknown does not win over Up; an unknown id resolves to Unknown.
            Assert.Equal(StatusInfo.UpStatusId,
                StatusInfo.RollupStatus(new[] { StatusInfo.UpStatusId, StatusInfo.UnknownStatusId }, EvaluationMethod.Worst));
            Assert.Same(StatusInfo.NoObjectStatus, StatusInfo.GetStatus(999));
            Assert.Equal("NotEvaluated", StatusInfo.NotEvaluatedStatus.StatusName);
        }

        [Fact]
        public void GroupRollupKeepsSpecialStateOnlyWhenShared()
        {
            InitFromFallbackTable();
            int[] testing = { StatusInfo.TestingStatusId, StatusInfo.TestingStatusId };
            int[] mixedSpecial = { StatusInfo.TestingStatusId, StatusInfo.ShutdownStatusId };

            Assert.Equal(StatusInfo.TestingStatusId, StatusInfo.GroupRollupStatus(testing, EvaluationMethod.Worst));
            Assert.Equal(StatusInfo.UnknownStatusId, StatusInfo.GroupRollupStatus(mixedSpecial, EvaluationMethod.Worst));
        }

        [Fact]
        public void ChildRollupsMapAndSanitize()
        {
            InitFromFallbackTable();
            var unreachable = StatusInfo.GetStatus(StatusInfo.UnreachableStatusId);
            var critical = StatusInfo.GetStatus(StatusInfo.CriticalStatusId);
            var up = StatusInfo.GetStatus(StatusInfo.UpStatusId);

            Assert.Equal(StatusInfo.UpStatusId, StatusInfo.RollupChildStatusForOverlay(new StatusInfo[0], true).StatusId);
            Assert.Equal(StatusInfo.WarningStatusId, StatusInfo.RollupChildStatusForOverlay(new[] { up, critical }, true).StatusId);
            Assert.Equal(StatusInfo.WarningStatusId, StatusInfo.RollupChildStatus(new[] { up, critical }, EvaluationMethod.Worst).StatusId);

            // Unreachable node drops its children; a Critical child of an Up node shows as Warning.
            Assert.Equal(new[] { unreachable }, StatusInfo.SanitizeNodeChildStatus(unreachable, critical));
            Assert.Equal(new[] { StatusInfo.UpStatusId, StatusInfo.WarningStatusId },
                StatusInfo.SanitizeNodeChildStatus(up, critical).Select(s => s.StatusId).ToArray());
        }
    }
}
