/*
 * Resolves feature provider generator types from description strings and creates instances of
 * them. The nested type provider accepts a type only when it implements IFeatureProviderGenerator,
 * and it takes the type's identifier from the Description of a freshly created instance, so every
 * such type needs a public parameterless constructor. Create and GetTypeByDescription pass the
 * description to the inherited CreateObjectInstance and GetObjectTypeByName.
 */
using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;

namespace ValteMex.NTM.Topology.Calculation
{
    using FeatureProviders.Generators;

    /// <summary>
    /// Feature providers factory.
    /// </summary>
    internal class FeatureProviderGeneratorsFactory : ObjectTypeFactoryBase<FeatureProviderGeneratorsFactory>, IFeatureProviderGeneratorsFactory
    {
        #region FeatureProviderGeneratorTypeProvider

        private class FeatureProviderGeneratorTypeProvider : ObjectTypeProviderBase
        {
            protected override string GetTypeIdentifier(Type type)
            {
                // Activator.CreateInstance throws MissingMethodException when the type has no
                // public parameterless constructor.
                IFeatureProviderGenerator generator = (IFeatureProviderGenerator)Activator.CreateInstance(type);
                return generator.Description;
            }

            protected override bool IsSupportedType(Type type)
            {
                // The interface is matched by its exact full name, case-sensitively, because
                // ignoreCase is false.
                return type.GetInterface(FeatureProviderGeneratorsFactory.generatorName, false) != null;
            }
        }

        #endregion

        #region Constructor

        public FeatureProviderGeneratorsFactory(ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory.IObjectTypeProvider provider)
            : base(provider)
        {
        }

        public FeatureProviderGeneratorsFactory()
            : this(new FeatureProviderGeneratorTypeProvider())
        {
        }

        #endregion

        #region Public Singleton access

        public static IFeatureProviderGeneratorsFactory GetInstance()
        {
            return _GetInstance();
        }

        #endregion

        #region IFeatureProviderGeneratorsFactory implementation

        public IFeatureProviderGenerator Create(string description)
        {
            // The cast throws InvalidCastException if the created object does not implement
            // IFeatureProviderGenerator.
            return (IFeatureProviderGenerator)CreateObjectInstance(description);
        }

        public Type GetTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }

        #endregion

        #region Private fields statics

        private static readonly string generatorName = typeof(IFeatureProviderGenerator).FullName;

        #endregion
    }
}
