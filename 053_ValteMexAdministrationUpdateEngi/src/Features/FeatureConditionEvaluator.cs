/*
 * Decides whether a feature may be installed. It looks up the feature's catalog package and runs
 * each of that package's feature conditions through an installer condition built by the factory.
 * The results are folded into one outcome: any NotAllow wins, otherwise Warnings are returned with
 * the IDs of the conditions that raised them, otherwise Allow. A missing feature or package gives
 * NotAllow, while a package whose condition list is null gives Allow. Only the full evaluation
 * path logs the aggregated result; each early exit logs its own reason instead.
 */
using System.Linq;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.InstallExecutor.InstallerConditions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;
using Feature = ValteMex.ReleaseManagement.Model.Feature;

namespace ValteMex.Administration.UpdateEngine.Features
{
    public class FeatureConditionEvaluator : IFeatureConditionEvaluator
    {
        private readonly IFilteredCatalogPackagesProvider packagesProvider;
        private readonly IInstallerConditionFactory installerConditionFactory;
        private readonly ILogger logger;

        /// <summary>
        /// All three dependencies are checked with Require.NotNull, and one logger is created per
        /// evaluator instance.
        /// </summary>
        public FeatureConditionEvaluator(IFilteredCatalogPackagesProvider packagesProvider,
            IInstallerConditionFactory installerConditionFactory,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(packagesProvider, nameof(packagesProvider));
            Require.NotNull(installerConditionFactory, nameof(installerConditionFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.packagesProvider = packagesProvider;
            this.installerConditionFactory = installerConditionFactory;
            this.logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Early exits: a null feature and an unknown package both block, but a null
        /// FeatureConditions list allows. An empty, non-null list skips that branch and still ends
        /// as Allow, because neither check in EvaluateAllConditions finds anything.
        /// </summary>
        public FeatureConditionEvaluationDetails Evaluate(Feature feature)
        {
            if (feature == null)
            {
                logger.Debug("Cannot find feature to evaluate");
                return new FeatureConditionEvaluationDetails(ConditionResult.NotAllow);
            }

            var featurePackage = packagesProvider.Find(feature.Package);
            if (featurePackage == null)
            {
                logger.Debug($"Cannot find feature package {feature.Package.Name}:{feature.Package.Version}");
                return new FeatureConditionEvaluationDetails(ConditionResult.NotAllow);
            }

            if (featurePackage.FeatureConditions == null)
            {
                logger.Debug($"Feature {feature.Package.Name}:{feature.Package.Version} does not contain any feature conditions");
                return new FeatureConditionEvaluationDetails(ConditionResult.Allow);
            }

            var evaluationResult = EvaluateAllConditions(featurePackage);
            LogEvaluationResult(feature.Package, evaluationResult);

            return evaluationResult;
        }

        private FeatureConditionEvaluationDetails EvaluateAllConditions(ProductModel featurePackage)
        {
            logger.Debug($"Evaluating conditions for feature {featurePackage.Id}:{featurePackage.Version}");

            // ToList runs and logs every condition before the results are checked, even when an
            // early one is NotAllow; the list is then scanned twice below.
            var evaluatedConditions = featurePackage.FeatureConditions.Select(EvaluateCondition).ToList();

            // NotAllow outranks Warning: results of Warning and NotAllow give NotAllow with no
            // message IDs, so the warnings are dropped.
            if (evaluatedConditions.Any(x => x.Result == ConditionResult.NotAllow))
            {
                 return new FeatureConditionEvaluationDetails(ConditionResult.NotAllow);
            }

            // The IDs kept are condition Ids, in evaluation order: warnings from conditions with
            // Ids A and B give Warning with [A, B].
            var failedConditions = evaluatedConditions.Where(x => x.Result == ConditionResult.Warning).Select(x => x.Condition.Id).ToList();
            if (failedConditions.Any())
            {
                 return new FeatureConditionEvaluationDetails(ConditionResult.Warning, failedConditions);
            }

            return new FeatureConditionEvaluationDetails(ConditionResult.Allow);
        }

        private EvaluatedCondition EvaluateCondition(ConditionBase featureCondition)
        {
            // A new installer condition is created for each feature condition and queried once;
            // any exception from the factory or from CanBeInstalled propagates out of Evaluate.
            var result = installerConditionFactory.Create(featureCondition).CanBeInstalled();

            logger.Debug($"{featureCondition.Type} condition named \"{featureCondition.Id}\" evaluated to {result}");

            return new EvaluatedCondition
            {
                Condition = featureCondition,
                Result = result
            };
        }

        private void LogEvaluationResult(PackageReference feature, FeatureConditionEvaluationDetails details)
        {
            var sb = new StringBuilder();
            sb.Append($"Aggregated condition evaluation result for feature {feature.Name}:{feature.Version}: {details.Result}.");
            // ConditionMessageIds is null for Allow and NotAllow results, so this check prevents a
            // null reference before the join.
            if (details.ConditionMessageIds != null && details.ConditionMessageIds.Any())
            {
                sb.Append(" Condition message IDs: " + string.Join(", ", details.ConditionMessageIds));
            }

            logger.Debug(sb.ToString());
        }

        /// <summary>
        /// Pairs each condition with its result so that the Warning branch can still read the
        /// condition Id after evaluation.
        /// </summary>
        private class EvaluatedCondition
        {
            public ConditionBase Condition { get; set; }
            public ConditionResult Result { get; set; }
        }
    }
}
