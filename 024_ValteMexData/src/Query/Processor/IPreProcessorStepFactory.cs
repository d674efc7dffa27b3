/*
 * Builds each preprocessing pass as an IPreProcessorStep, with one maker per pass, so that a plan
 * can assemble and order them. Only two makers take arguments.
 */
namespace ValteMex.Data.Query.Processor
{
    internal interface IPreProcessorStepFactory
    {
        IPreProcessorStep MakeAccessControlChecker();
        IPreProcessorStep MakeSemanticChecker();
        IPreProcessorStep MakeNavigationPropertyExpander();
        IPreProcessorStep MakeEntityViewExpander();
        IPreProcessorStep MakeXmlSerializerSupport();
        IPreProcessorStep MakeInheritanceExpander();
        IPreProcessorStep MakeSystemPropertyExpander();
        IPreProcessorStep MakeTypeValidator();
        IPreProcessorStep MakeLimitationApplicator();
        IPreProcessorStep MakeStorageTranslator();
        IPreProcessorStep MakeUriConditionOptimizer();
        IPreProcessorStep MakeUriToUriComparisonOptimizer();
        /// <summary>
        /// expandSystemProperties defaults to false. C# bakes the default into each call site, so
        /// changing it needs its callers rebuilt.
        /// </summary>
        IPreProcessorStep MakeComputedPropertyExpander(bool expandSystemProperties = false);
        /// <summary>
        /// functionToRemove names the single function that the returned step targets; each call can
        /// target a different one.
        /// </summary>
        IPreProcessorStep MakeSubqueryFunctionRemover(string functionToRemove);
        IPreProcessorStep MakeWhereSubqueryToJoinConverter();
        IPreProcessorStep MakeJoinTypeOptimizer();
        IPreProcessorStep MakeQueryPassthroughBreakdown();
        IPreProcessorStep MakeAggregatePushdown();
        IPreProcessorStep MakeWhereClausePushdown();
        IPreProcessorStep MakeSubquerySelectClausePruning();
        IPreProcessorStep MakeTopClausePushdown();
        IPreProcessorStep MakeStorageLimitationApplicator();
        IPreProcessorStep MakeFederationExpander();
        IPreProcessorStep MakeFederationPassthroughBreakdown();
        IPreProcessorStep MakeFederationSiteInspector();
        IPreProcessorStep MakeStorageComputedPropertyExpander();
        IPreProcessorStep MakeGroupByConstantsRewriter();
        IPreProcessorStep MakeOrderByFunctionCallRemover();
        IPreProcessorStep MakeGroupByFunctionCallRemover();
        IPreProcessorStep MakeOrderByClauseConstantsRemover();
        IPreProcessorStep MakeWithFilterOnExpander();
    }
}
