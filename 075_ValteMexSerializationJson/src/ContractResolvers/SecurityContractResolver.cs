/*
 * Checks each type against the SecurityBinder's whitelist and blacklist before any contract is
 * resolved for it, then delegates to a wrapped resolver. A rejected type surfaces as a
 * SecurityException naming the type, with the binder's exception as its inner exception.
 */
using System;
using System.Security;
using Newtonsoft.Json.Serialization;
using ValteMex.Serialization.Json.Binders;

namespace ValteMex.Serialization.Json.ContractResolvers
{
    public class SecurityContractResolver : IContractResolver
    {
        private readonly IContractResolver _instance;
        private readonly SecurityBinder _binder;
        /// <summary>
        /// Shared by every instance built with the parameterless constructor, so they all use one
        /// DefaultContractResolver.
        /// </summary>
        private static Lazy<IContractResolver> DefaultContractResolver = new Lazy<IContractResolver>(() => new DefaultContractResolver());

        public SecurityContractResolver() : this(DefaultContractResolver.Value)
        {
        }

        public SecurityContractResolver(IContractResolver instance)
        {
            _instance = instance ?? throw new ArgumentNullException(nameof(instance));
            _binder = new SecurityBinder(new Type[0]);
        }

        public JsonContract ResolveContract(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            try
            {
                // The resolved Type is discarded; the call is made only for the exceptions the
                // checks throw, and exceptions other than SecurityException pass through
                // unwrapped.
                _binder.BindToType(type.Assembly.FullName, type.FullName);
            }
            catch (SecurityException ex)
            {
                throw new SecurityException($"Type '{type.FullName}' is not allowed for serialization and deserialization in secure context", ex);
            }

            return _instance.ResolveContract(type);
        }
    }
}
