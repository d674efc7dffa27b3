/*
 * Combines the whitelist and blacklist checks into one binder by wrapping the given binder in a
 * WhiteListBinder, that in a BlackListBinder, and forwarding both binding directions to the
 * outermost one. On BindToType the innermost binder resolves the name, the whitelist check runs
 * next and the blacklist check runs last on the way back out, so a type must pass both to be
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using ValteMex.Serialization.Json.Observers;

namespace ValteMex.Serialization.Json.Binders
{
    /// <summary>
    /// Binder for serialization/deserialization of types.
    /// Should be used only in secured context.
    /// </summary>
    public class SecurityBinder : SerializationBinder, ISerializationBinder
    {
        private readonly ISerializationBinder _parentBinder;

        public SecurityBinder(IEnumerable<Type> knownTypes) : this(knownTypes, new DefaultSerializationBinder())
        {
        }

        public SecurityBinder(IEnumerable<Type> knownTypes, ISerializationBinder parentBinder)
        {
            if (parentBinder == null)
            {
                throw new ArgumentNullException(nameof(parentBinder));
            }

            // An empty knownTypes sequence makes the whitelist fall back to the well-known type
            // storage.
            _parentBinder = new BlackListBinder(
                              new WhiteListBinder(
                                    knownTypes,
                                    parentBinder));
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            _parentBinder.BindToName(serializedType, out assemblyName, out typeName);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            return _parentBinder.BindToType(assemblyName, typeName);
        }
    }
}
