namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Custom properties kept in a table of their own, one row per entity, shown under a report
	/// schema folder.
	/// </summary>
	public abstract class ReportSchemaCustomPropertyDAL
	{
		protected abstract string TableName { get; }
		protected abstract string TargetEntityName { get; }
		protected abstract string SourceEntityName { get; }
		protected abstract string FolderName { get; }
	}
}
