/*
 * Accepts a deserialized type only if it is on a whitelist, after a wrapped binder has resolved
 * the name. When the constructor receives any known types, that explicit set alone decides; when
 * it receives none, the well-known type storage decides instead. Serialization names pass through
 * unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using Newtonsoft.Json.Serialization;
using ValteMex.Serialization.Json.Observers;

namespace ValteMex.Serialization.Json.Binders
{
    internal class WhiteListBinder : SerializationBinder, ISerializationBinder
    {
        private readonly ISerializationBinder _parentBinder;
        private readonly IWellKnownTypesStorage _wellKnownTypes;
        private readonly HashSet<Type> _whiteList;

        public WhiteListBinder(ISerializationBinder parentBinder)
            : this(Enumerable.Empty<Type>(), parentBinder)
        {
        }

        public WhiteListBinder(IEnumerable<Type> knownTypes, ISerializationBinder parentBinder)
            : this(knownTypes, parentBinder, WellKnownTypesStorage.DefaultInstance)
        {
        }

        public WhiteListBinder(IEnumerable<Type> knownTypes, ISerializationBinder parentBinder, IWellKnownTypesStorage wellKnownTypes)
        {
            _parentBinder = parentBinder ?? throw new ArgumentNullException(nameof(parentBinder));
            _wellKnownTypes = wellKnownTypes ?? throw new ArgumentNullException(nameof(wellKnownTypes));
            // The HashSet drops duplicate known types and copies the sequence at construction, so
            // later changes to the source have no effect.
            _whiteList = new HashSet<Type>(knownTypes);
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            _parentBinder.BindToName(serializedType, out assemblyName, out typeName);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            var resultType = _parentBinder.BindToType(assemblyName, typeName);
            // With knownTypes {typeof(Foo)}, a resolved string is rejected even if the storage
            // lists it; with no known types, string passes only if the storage contains
            // System.String.
            if ((_whiteList.Any() && _whiteList.Contains(resultType)
                || !_whiteList.Any() && _wellKnownTypes.Contains(resultType)))
            {
                return resultType;
            }

            var message = $"Type [{typeName}] is NOT on whitelist and cannot be deserialized";
            throw new SecurityException(message, resultType);
        }
    }
}
