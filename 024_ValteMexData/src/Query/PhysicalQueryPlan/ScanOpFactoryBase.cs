/*
 * Abstract factory that builds a scan operator from the properties a query references.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	internal abstract class ScanOpFactoryBase
	{
		public abstract ScanOp MakeScanOp(PropertyRef[] referencedProperties);
	}
}
