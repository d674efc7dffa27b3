/*
 * Maps description strings to link provider generator types and instantiates them. The nested type
 * provider admits a type when it implements ILinkProvidersGenerator, compared by full name and
 * case-sensitively. It takes the type's identifier from the Description of an instance made
 * through Activator.CreateInstance. Lookups and creation are delegated to the inherited factory
 * methods, and GetInstance returns whatever _GetInstance yields.
 */
using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;
using ValteMex.NTM.Topology.Calculation.LinkProviders.Generators;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Link providers factory.
    /// </summary>
    internal class LinkProvidersFactory : ObjectTypeFactoryBase<LinkProvidersFactory>, ILinkProvidersFactory
    {
        #region LinkProviderGeneratorTypeProvider

        private class LinkProviderGeneratorTypeProvider : ObjectTypeProviderBase
        {
            protected override string GetTypeIdentifier(Type type)
            {
                var generator = (ILinkProvidersGenerator)Activator.CreateInstance(type);
                return generator.Description;
            }

            protected override bool IsSupportedType(Type type)
            {
                // GetInterface with ignoreCase false returns null for types that do not implement
                // the interface, and this check excludes them.
                return type.GetInterface(LinkProvidersFactory.generatorName, false) != null;
            }
        }

        #endregion

        #region Constructor

        public LinkProvidersFactory(ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory.IObjectTypeProvider provider)
            : base(provider)
        {
        }

        public LinkProvidersFactory()
            : this(new LinkProviderGeneratorTypeProvider())
        {
        }

        #endregion

        #region Public Singleton access

        public static ILinkProvidersFactory GetInstance()
        {
            return _GetInstance();
        }

        #endregion

        #region ILinkProvidersFactory implementation

        public ILinkProvidersGenerator Create(string description)
        {
            // The cast throws InvalidCastException if the created object is not an
            // ILinkProvidersGenerator.
            return (ILinkProvidersGenerator)CreateObjectInstance(description);
        }

        public Type GetTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }

        #endregion

        #region Private fields statics

        private static string generatorName = typeof(ILinkProvidersGenerator).FullName;

        #endregion
    }
}
