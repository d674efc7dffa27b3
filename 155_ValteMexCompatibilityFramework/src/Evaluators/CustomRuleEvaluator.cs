/*
 * Runs every rule class the rule factory finds, either against one product for an install check or
 * against a pair for a compatibility check, and merges the outcomes. The action fixed at
 * construction selects the path in Process. The merged result starts successful, becomes Failed at
 * the first non-successful rule, and gathers each failing rule's messages in discovery order.
 * Every rule is run, so one failure does not skip the rest.
 */
using System;
using System.Collections.Generic;
using ValteMex.Compatibility.Framework.Common;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Evaluators
{
    class CustomRuleEvaluator : IEvaluator
    {
        private readonly ProductDescription productDescription;
        private readonly ProductDescription productDescriptionToCompare;
        private readonly IRuleFactory ruleFactory;
        private readonly ActionType action;

        /// <summary>
        /// Single-product form is enough for CanInstall; CompareTwoProducts would throw here
        /// because the second description is null.
        /// </summary>
        public CustomRuleEvaluator(ProductDescription productDesc, ActionType action)
            : this(productDesc, null, action)
        {
        }

        public CustomRuleEvaluator(ProductDescription productDesc, ProductDescription productDescToCompare, ActionType action)
            : this(productDesc, productDescToCompare, action, new RuleFactory())
        {
        }

        /// <summary>
        /// The factory is injectable so rules can come from a source other than assembly scanning.
        /// </summary>
        public CustomRuleEvaluator(ProductDescription productDesc, ProductDescription productDescToCompare, ActionType action, IRuleFactory ruleFactory)
        {
            this.action = action;
            this.ruleFactory = ruleFactory;

            productDescription = productDesc;
            productDescriptionToCompare = productDescToCompare;
        }

        /// <summary>
        /// Needs a product description. Example: rules returning Successful, then Failed with
        /// message A, then Failed with message B give a Failed result carrying A then B.
        /// </summary>
        private EvaluatorResult ProcessInstall()
        {
            if (productDescription == null)
                throw new InvalidOperationException("productionDescription can't be null");

            var overallResult = new EvaluatorResult(EvaluatorStatus.Successful);
            foreach (var rule in ruleFactory.GetRuleInstancesFor<IInstallRule>())
            {
                EvaluatorResult result = rule.CanInstall(productDescription);
                if (result.Status != EvaluatorStatus.Successful)
                {
                    // The successful seed is replaced only once, so messages from later failures
                    // keep accumulating on the same result.
                    if (overallResult.Status == EvaluatorStatus.Successful)
                        overallResult = new EvaluatorResult(EvaluatorStatus.Failed);

                    overallResult.Messages.AddRange(result.Messages);
                }
            }

            return overallResult;
        }

        /// <summary>
        /// Same aggregation as ProcessInstall, but each compare rule receives both descriptions in
        /// constructor order: the first product, then the one to compare.
        /// </summary>
        private EvaluatorResult ProcessCompareTwoProducts()
        {
            if (productDescription == null)
                throw new InvalidOperationException("productionDescription can't be null");
            if (productDescriptionToCompare == null)
                throw new InvalidOperationException("productDescriptionToCompare can't be null");

            var overallResult = new EvaluatorResult(EvaluatorStatus.Successful);
            foreach (var rule in ruleFactory.GetRuleInstancesFor<IProductCompareRule>())
            {
                EvaluatorResult result = rule.AreProductsCompatible(productDescription, productDescriptionToCompare);
                if (result.Status != EvaluatorStatus.Successful)
                {
                    if (overallResult.Status == EvaluatorStatus.Successful)
                        overallResult = new EvaluatorResult(EvaluatorStatus.Failed);

                    overallResult.Messages.AddRange(result.Messages);
                }
            }

            return overallResult;
        }

        public EvaluatorResult Process()
        {
            if (action == ActionType.CanInstall)
                return ProcessInstall();
            if (action == ActionType.CompareTwoProducts)
                return ProcessCompareTwoProducts();

            throw new NotSupportedException("Unknown action type for Rule Evaluator");
        }
    }
}
