using System.Collections.Generic;
using ValteMex.Compatibility.Framework.Common;
using ValteMex.Compatibility.Framework.Evaluators;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework
{
    /// <summary>
    /// Entry point of the framework: runs the product type, caller type, version and custom rule
    /// evaluators in turn. The first failure decides; warnings pass and keep their messages.
    /// </summary>
    public class CompatibilityCenter
    {
        public CanInstallResult CanInstall(ProductDescription productDescription)
        {
            EvaluatorResult result = Evaluate(
                new OrionProductTypeEvaluator(productDescription),
                new OrionCallerTypeVersionEvaluator(productDescription),
                new VersionCompatibilityEvaluator(productDescription),
                new CustomRuleEvaluator(productDescription, ActionType.CanInstall));
            return new CanInstallResult(result.Status != EvaluatorStatus.Failed && result.Status != EvaluatorStatus.RequirementsNotMet, result.Messages);
        }

        public CompatibilityResult AreProductsCompatible(ProductDescription productDescription, ProductDescription productDescriptionToCompare)
        {
            EvaluatorResult result = Evaluate(
                new OrionProductTypeEvaluator(productDescription, productDescriptionToCompare),
                new OrionCallerTypeVersionEvaluator(productDescription, productDescriptionToCompare),
                new VersionCompatibilityEvaluator(productDescription, productDescriptionToCompare),
                new CustomRuleEvaluator(productDescription, productDescriptionToCompare, ActionType.CompareTwoProducts));
            return new CompatibilityResult(result.Status != EvaluatorStatus.Failed && result.Status != EvaluatorStatus.RequirementsNotMet, result.Messages);
        }

        private static EvaluatorResult Evaluate(params IEvaluator[] evaluators)
        {
            var warnings = new List<Message>();
            foreach (IEvaluator evaluator in evaluators)
            {
                EvaluatorResult result = evaluator.Process();
                if (result.Status == EvaluatorStatus.FailedWithWarning)
                    warnings.AddRange(result.Messages);
                else if (result.Status != EvaluatorStatus.Successful)
                    return result;
            }

            var overall = new EvaluatorResult(warnings.Count > 0 ? EvaluatorStatus.FailedWithWarning : EvaluatorStatus.Successful);
            overall.Messages.AddRange(warnings);
            return overall;
        }
    }
}
