/*
 * Implements the factory by delegating every lookup to an injected type provider and adding
 * per-factory singleton access. A derived class passes its provider through the protected
 * constructor and reaches the shared instance through _GetInstance. Because the generic constraint
 * requires a public parameterless constructor, that constructor must create the provider itself.
 */
using ValteMex.Logging;
using System;

namespace ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory
{
    public abstract class ObjectTypeFactoryBase<TFactoryType> : IObjectTypeFactory
        where TFactoryType : IObjectTypeFactory, new()
    {
        #region Interface
        /// <summary>
        /// The double-checked lock creates one instance per closed TFactoryType, since static
        /// fields of a generic class are separate for each type argument.
        /// </summary>
        protected static TFactoryType _GetInstance()
        {
            if (_instance == null)
            {
                lock (_instanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new TFactoryType();
                    }
                }
            }
            return (TFactoryType)_instance;
        }
        #endregion

        #region Members
        private static readonly Log _log = new Log();
        private readonly IObjectTypeProvider _typeProvider;
        private static IObjectTypeFactory _instance;
        private static object _instanceLock = new object();
        #endregion

        #region Constructors
        protected ObjectTypeFactoryBase(IObjectTypeProvider provider)
        {
            if (provider == null) throw new ArgumentNullException("provider");
            _typeProvider = provider;
        }
        #endregion

        #region IObjectTypeFactory Members
        public object CreateObjectInstance(string typeIdentifier)
        {
            // Null or empty identifiers yield null without consulting the provider or logging.
            if (string.IsNullOrEmpty(typeIdentifier)) return null;

            var type = _typeProvider.LookupType(typeIdentifier);
            if (type != null)
                return Activator.CreateInstance(type);

            // An unknown identifier is logged with the factory's type name and yields null rather
            // than throwing.
            _log.ErrorFormat("Unable to find type identifier '{0}' in list of {1} known types", typeIdentifier, typeof(TFactoryType).FullName);
            return null;
        }

        public Type GetObjectTypeByName(string typeIdentifier)
        {
            if (string.IsNullOrEmpty(typeIdentifier)) return null;

            return _typeProvider.LookupType(typeIdentifier);
        }

        public System.Collections.Generic.IEnumerable<Type> GetObjectTypes()
        {
            return _typeProvider.GetObjectTypes();
        }
        #endregion
    }
}
