/*
 * Holds, as read-only values, the fields of one lazy upgrade's status record: IDs, UTC start,
 * update and end times, row counts and target version. IsFinished depends only on EndDateUtc
 * having a value and ignores the row counts.
 */
using System;

namespace ValteMex.Orion.Core.Common.Upgrade
{
	public class LazyUpgradeStatus
	{
		public Guid ID { get; private set; }
		public Guid TypeID { get; private set; }
		public string Description { get; private set; }
		public DateTime? StartDateUtc { get; private set; }
		public DateTime? LastUpdateDateUtc { get; private set; }
		public DateTime? EndDateUtc { get; private set; }
		public long InitialTotalRowCount { get; private set; }
		public long MigrateRowCount { get; private set; }
		public int TargetVersion { get; private set; }

		public LazyUpgradeStatus(Guid id, Guid typeId, string Description, DateTime? start, DateTime? lastUpdate, DateTime? end,
			long initTotalRows, long migratedRows, int targetVersion)
		{
			this.ID = id;
			this.TypeID = typeId;
			this.Description = Description;
			this.StartDateUtc = start;
			this.LastUpdateDateUtc = lastUpdate;
			this.EndDateUtc = end;
			this.InitialTotalRowCount = initTotalRows;
			this.MigrateRowCount = migratedRows;
			this.TargetVersion = targetVersion;
		}

		public bool IsFinished() => this.EndDateUtc != null;
	}
}
