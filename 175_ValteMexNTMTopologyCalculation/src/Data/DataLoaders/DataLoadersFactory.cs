/*
 * Builds data loaders from a text description: a nested type provider picks out types that
 * implement IDataLoader and keys each one by the LoaderName of a throwaway instance. The base
 * factory then resolves a description to a type or to a new instance.
 */
using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    internal class DataLoadersFactory : ObjectTypeFactoryBase<DataLoadersFactory>, IDataLoadersFactory
    {
        public DataLoadersFactory(IObjectTypeProvider provider) : base(provider)
        {
        }

        public DataLoadersFactory()
            : base(new DataLoaderTypeProvider())
        {
        }

        public static IDataLoadersFactory GetInstance()
        {
            return _GetInstance();
        }

        public IDataLoader CreateLoader(string description)
        {
            return (IDataLoader)CreateObjectInstance(description);
        }

        public Type GetLoaderTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }

        private class DataLoaderTypeProvider : ObjectTypeProviderBase
        {
            protected override string GetTypeIdentifier(Type type)
            {
                // A candidate type is instantiated only to read its name, so every supported
                // loader type needs a parameterless constructor.
                var instance = (IDataLoader)Activator.CreateInstance(type);
                return instance.LoaderName;
            }

            protected override bool IsSupportedType(Type type)
            {
                return type.GetInterface(loaderName, false) != null;
            }
        }

        private static readonly string loaderName = typeof(IDataLoader).FullName;
    }
}
