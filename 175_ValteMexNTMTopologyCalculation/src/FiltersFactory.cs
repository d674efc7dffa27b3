/*
 * Creates filter generators from their description strings. The nested type provider accepts types
 * that implement IFilterGenerator and identifies each one by instantiating it and reading its
 * Description. Create then casts the object built for a description back to IFilterGenerator.
 */
using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;
using ValteMex.NTM.Topology.Calculation.Filters.Generators;

namespace ValteMex.NTM.Topology.Calculation
{
    internal class FiltersFactory : ObjectTypeFactoryBase<FiltersFactory>, IFiltersFactory
    {
        public FiltersFactory(IObjectTypeProvider provider)
            : base(provider)
        {

        }

        public FiltersFactory()
            : base(new FiltersGeneratorTypeProvider())
        {

        }

        public static IFiltersFactory GetInstance()
        {
            return _GetInstance();
        }

        public IFilterGenerator Create(string description)
        {
            return ((IFilterGenerator)(CreateObjectInstance(description)));
        }

        public Type GetTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }

        /// <summary>
        /// Full name of IFilterGenerator, which IsSupportedType matches case-sensitively.
        /// </summary>
        static string generatorName = typeof(IFilterGenerator).FullName;

        private class FiltersGeneratorTypeProvider : ObjectTypeProviderBase
        {
            protected override string GetTypeIdentifier(Type type)
            {
                // Each candidate type needs a public parameterless constructor, because a
                // throwaway instance is made only to read its Description.
                var instance = (IFilterGenerator)Activator.CreateInstance(type);
                return instance.Description;
            }
            protected override bool IsSupportedType(Type type)
            {
                return type.GetInterface(generatorName, false) != null;
            }
        }
    }
}
