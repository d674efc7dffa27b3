/*
 * Registers the query processor as transient, so each resolve builds a new one, and the context
 * builder as one shared singleton.
 */
using SimpleInjector;
using ValteMex.Data.Query.Engine;

namespace ValteMex.Data.Query.Processor
{
    internal class QueryProcessingModule : InjectorModule
    {
        public override void Load(Container container)
        {
            container.Register<IQueryProcessor, QueryProcessor>();
            container.RegisterSingleton<IQueryExecutionContextBuilder, QueryExecutionContextBuilder>();
        }
    }
}
