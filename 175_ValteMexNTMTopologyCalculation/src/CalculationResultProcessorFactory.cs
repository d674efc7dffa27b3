/*
 * Creates result processors from a text description by handing lookup and instantiation to the
 * base object-type factory, which is fed by a type provider. The default provider accepts only
 * types that implement the result processor interface. It keys each type by instantiating it and
 * reading its ProcessorName, so the description passed to Create or GetTypeByDescription must
 * equal that name.
 */
using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;
using ValteMex.NTM.Topology.Calculation.ResultProcessors;

namespace ValteMex.NTM.Topology.Calculation
{
    internal class CalculationResultProcessorFactory : ObjectTypeFactoryBase<CalculationResultProcessorFactory>, ICalculationResultProcessorFactory
    {
        private static readonly string name = typeof(ICalculationResultProcessor).FullName;

        public CalculationResultProcessorFactory(IObjectTypeProvider provider) : base(provider)
        {
        }

        public CalculationResultProcessorFactory() : base(new CalculationResultProcessorTypeProvider())
        {
        }

        public static new ICalculationResultProcessorFactory GetInstance()
        {
            return _GetInstance();
        }

        public ICalculationResultProcessor Create(string description)
        {
            return (ICalculationResultProcessor)CreateObjectInstance(description);
        }

        public Type GetTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }

        private class CalculationResultProcessorTypeProvider : ObjectTypeProviderBase
        {
            protected override string GetTypeIdentifier(Type type)
            {
                // Each candidate type is constructed with its parameterless constructor just to
                // read its name, so a type that lacks one or throws on construction fails here.
                var instance = (ICalculationResultProcessor) Activator.CreateInstance(type);
                return instance.ProcessorName;
            }

            protected override bool IsSupportedType(Type type)
            {
                return type.GetInterface(name, false) != null;
            }
        }
    }
}
