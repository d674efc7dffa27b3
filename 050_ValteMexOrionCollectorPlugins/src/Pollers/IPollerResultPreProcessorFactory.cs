/*
 * Creates a result preprocessor, or reports its type, from a result type name.
 */
using System;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    public interface IPollerResultPreProcessorFactory
    {
        IPollerResultPreProcessor CreatePreprocessor(string resultType);
        Type GetPreprocessorTypeByResult(string resultType);
    }
}
