namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Custom properties stored as columns of the entity's own table.
	/// </summary>
	public abstract class InlineCustomPropertyDAL
	{
		protected abstract string TableName { get; }
		protected abstract string TargetEntityName { get; }
		protected abstract string SourceEntityName { get; }
	}
}
