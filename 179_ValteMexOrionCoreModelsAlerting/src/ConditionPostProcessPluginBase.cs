/*
 * Base for post-process plugins: subclasses must supply NetObjects, and PostProcessCondition
 * returns its input unchanged unless overridden.
 */
using ValteMex.Orion.Common;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Models.Alerting
{
	public abstract class ConditionPostProcessPluginBase : IConditionPostProcessPlugin
	{
		public abstract string[] NetObjects { get; }

		public virtual Expr PostProcessCondition(Expr migratedCondition)
		{
			return migratedCondition;
		}
	}
}
