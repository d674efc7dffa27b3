/*
 * Validates a threshold formula for a level and operator, checks baseline values, and computes a
 * threshold number from a formula and baseline values.
 */
using ValteMex.Orion.Core.Common.Models.Thresholds;
using ValteMex.Orion.Core.Models;

namespace ValteMex.Orion.Core.Common.Thresholds
{
	public interface IThresholdDataProcessor
	{
		ValidationResult IsFormulaValid(string formula, ThresholdLevel level, ThresholdOperatorEnum thresholdOperator);

		double ComputeThreshold(string formula, BaselineValues baselineValues, ThresholdLevel level, ThresholdOperatorEnum thresholdOperator);

		bool IsBaselineValuesValid(BaselineValues baselineValues);
	}
}
