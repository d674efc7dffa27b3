/*
 * Looks up link mapper generator types by the Description each one reports and builds instances on
 * request. Its nested provider accepts types that implement ILinkMapperGenerator, matched by exact
 * full interface name. It derives each identifier by creating a throwaway instance, so those types
 * need a public parameterless constructor. Create and GetTypeByDescription forward to the
 * inherited lookup, and GetInstance forwards to the inherited _GetInstance.
 */
using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;
using ValteMex.NTM.Topology.Calculation.LinkMappers.Generators;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Link mappers factory.
    /// </summary>
    internal class LinkMappersFactory : ObjectTypeFactoryBase<LinkMappersFactory>, ILinkMappersFactory
    {
        #region LinkMapperGeneratorTypeProvider

        private class LinkMapperGeneratorTypeProvider : ObjectTypeProviderBase
        {
            protected override string GetTypeIdentifier(Type type)
            {
                // Each candidate type is constructed here only to read its Description, so any
                // side effects of its constructor happen during identifier lookup.
                var generator = (ILinkMapperGenerator)Activator.CreateInstance(type);
                return generator.Description;
            }

            protected override bool IsSupportedType(Type type)
            {
                return type.GetInterface(LinkMappersFactory.generatorName, false) != null;
            }
        }

        #endregion

        #region Constructor

        public LinkMappersFactory(ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory.IObjectTypeProvider provider)
            : base(provider)
        {
        }

        public LinkMappersFactory()
            : this(new LinkMapperGeneratorTypeProvider())
        {
        }

        #endregion

        #region Public Singleton access

        public static ILinkMappersFactory GetInstance()
        {
            return _GetInstance();
        }

        #endregion

        #region ILinkMappersFactory implementation

        public ILinkMapperGenerator Create(string description)
        {
            return (ILinkMapperGenerator)CreateObjectInstance(description);
        }

        public Type GetTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }

        #endregion

        #region Private fields statics

        private static string generatorName = typeof(ILinkMapperGenerator).FullName;

        #endregion
    }
}
