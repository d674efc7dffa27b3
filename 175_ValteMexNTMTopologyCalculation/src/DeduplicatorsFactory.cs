/*
 * Maps description strings to types that implement IDeduplicatorGenerator, and creates instances
 * from those descriptions. The nested provider decides which types count and what description
 * identifies each one; lookup and creation by description are done through the
 * ObjectTypeFactoryBase members this class calls.
 */
using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;
using ValteMex.NTM.Topology.Calculation.Deduplicators.Generators;

namespace ValteMex.NTM.Topology.Calculation
{
    internal interface IDeduplicatorsFactory
    {
        IDeduplicatorGenerator Create(string description);
        Type GetTypeByDescription(string description);
    }

    internal class DeduplicatorsFactory : ObjectTypeFactoryBase<DeduplicatorsFactory>, IDeduplicatorsFactory
    {
        /// <summary>
        /// Full interface name compared by IsSupportedType below.
        /// </summary>
        private static string generatorName = typeof(IDeduplicatorGenerator).FullName;

        public DeduplicatorsFactory(IObjectTypeProvider provider)
            : base(provider)
        {
        }

        public DeduplicatorsFactory()
            : base(new DeduplicatorsGeneratorTypeProvider())
        {
        }

        public static IDeduplicatorsFactory GetInstance()
        {
            return _GetInstance();
        }

        public IDeduplicatorGenerator Create(string description)
        {
            // The cast throws if the base returns an object that is not an IDeduplicatorGenerator.
            return (IDeduplicatorGenerator)CreateObjectInstance(description);
        }

        public Type GetTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }

        #region helper class

        private class DeduplicatorsGeneratorTypeProvider : ObjectTypeProviderBase
        {
            protected override string GetTypeIdentifier(Type type)
            {
                // Reading the description means building an instance, so every supported type
                // needs a public parameterless constructor or Activator.CreateInstance throws.
                var obj = (IDeduplicatorGenerator)Activator.CreateInstance(type);
                return obj.Description;
            }

            protected override bool IsSupportedType(Type type)
            {
                // Passing false makes the interface-name match case-sensitive.
                return type.GetInterface(DeduplicatorsFactory.generatorName, false) != null;
            }
        }

        #endregion
    }
}
