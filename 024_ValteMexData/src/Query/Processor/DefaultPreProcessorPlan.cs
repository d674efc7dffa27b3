/*
 * Yields the ordered pre-processing steps for a statement, creating each step from the factory
 * only as the caller enumerates. A statement with a WITH SCHEMAONLY clause gets three steps:
 * semantic checking, navigation-property expansion and type validation. Any other statement gets
 * the full pipeline, where each step works on the output of the steps before it.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	/// <summary>
	/// A default plan for query pre-processing. See <see cref="ModelPreProcessor"/>.
	/// </summary>
	internal sealed class DefaultPreProcessorPlan : IPreProcessorPlan
	{
		private readonly IPreProcessorStepFactory stepsFactory;

		public DefaultPreProcessorPlan(IPreProcessorStepFactory stepsFactory)
		{
			this.stepsFactory = stepsFactory;
		}

		public IEnumerable<IPreProcessorStep> GetSteps(ISelectStatement statement)
		{
			// Contains compares against a newly created clause, so the match relies on the
			// equality that WithSchemaOnlyClause defines rather than on reference identity.
			if (statement.Withs.Contains(new WithSchemaOnlyClause()))
			{
				yield return stepsFactory.MakeSemanticChecker();
				yield return stepsFactory.MakeNavigationPropertyExpander(); // for views
				yield return stepsFactory.MakeTypeValidator();
			}
			else
			{
				yield return stepsFactory.MakeSemanticChecker();
				yield return stepsFactory.MakeUriToUriComparisonOptimizer();
				yield return stepsFactory.MakeUriConditionOptimizer();
				yield return stepsFactory.MakeNavigationPropertyExpander();
				yield return stepsFactory.MakeEntityViewExpander();
				yield return stepsFactory.MakeXmlSerializerSupport();
				yield return stepsFactory.MakeLimitationApplicator();
				yield return stepsFactory.MakeFederationSiteInspector();
				yield return stepsFactory.MakeFederationPassthroughBreakdown();
				yield return stepsFactory.MakeFederationExpander();
				yield return stepsFactory.MakeInheritanceExpander();
				yield return stepsFactory.MakeAccessControlChecker();
				yield return stepsFactory.MakeSystemPropertyExpander();
				yield return stepsFactory.MakeSubqueryFunctionRemover("SplitStringToArray");
				yield return stepsFactory.MakeTypeValidator();
				// The computed-property expander is added twice, first with false and then with
				// true, so the later step runs on the output of the first.
				yield return stepsFactory.MakeComputedPropertyExpander(false);
				yield return stepsFactory.MakeComputedPropertyExpander(true);
				yield return stepsFactory.MakeWithFilterOnExpander();
				yield return stepsFactory.MakeStorageTranslator();
				yield return stepsFactory.MakeStorageComputedPropertyExpander();
				yield return stepsFactory.MakeGroupByFunctionCallRemover();
				yield return stepsFactory.MakeOrderByFunctionCallRemover();
				yield return stepsFactory.MakeGroupByConstantsRewriter();
				yield return stepsFactory.MakeJoinTypeOptimizer();
				yield return stepsFactory.MakeQueryPassthroughBreakdown();
				// WHERE pushdown and subquery SELECT-clause pruning run both before and after
				// aggregate pushdown, so each pass works on the tree the previous steps left.
				yield return stepsFactory.MakeWhereClausePushdown();
				yield return stepsFactory.MakeSubquerySelectClausePruning();
				yield return stepsFactory.MakeAggregatePushdown();
				yield return stepsFactory.MakeWhereClausePushdown();
				yield return stepsFactory.MakeSubquerySelectClausePruning();
				yield return stepsFactory.MakeTopClausePushdown();
				yield return stepsFactory.MakeStorageLimitationApplicator(); // NOTE: need to run after WHERE and TOP push-down
				yield return stepsFactory.MakeWhereSubqueryToJoinConverter();
				yield return stepsFactory.MakeOrderByClauseConstantsRemover();
			}
		}
	}
}
