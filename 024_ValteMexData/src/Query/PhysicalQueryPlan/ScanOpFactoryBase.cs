using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	public abstract class ScanOpFactoryBase
	{
		/// <summary>
		/// Builds a scan limited to the given property references.
		/// </summary>
		public abstract ScanOp MakeScanOp(PropertyRef[] referencedProperties);
	}
}
