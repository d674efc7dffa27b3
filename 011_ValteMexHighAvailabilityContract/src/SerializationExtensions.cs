/*
 * Converts plugin settings between ConfigParameters objects and their JSON wrapper, and offers
 * general JSON helpers plus a binary deep clone. All JSON goes through one settings object that
 * writes a type name for every object, which lets the abstract ConfigParameters be restored as its
 * concrete subclass, while a custom binder limits which named types may be created on read.
 * FromJsonSafe, and the AsConfigParameters methods through it, turn JsonException failures into
 * null after logging them at debug level.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ValteMex.HighAvailability.Contract.Model;
using ValteMex.Logging;

namespace ValteMex.HighAvailability.Contract
{
    public static class SerializationExtensions
    {
        private static Log _log = new Log();
        /// <summary>
        /// TypeNameHandling.Objects records each object's type name in the JSON so polymorphic
        /// settings round-trip; the binder vets those names on read.
        /// </summary>
        static readonly JsonSerializerSettings _serializerSettings = new JsonSerializerSettings() {TypeNameHandling = TypeNameHandling.Objects, Binder = new ContractTypeBinder()};

        private sealed class ContractTypeBinder : DefaultSerializationBinder
        {
            private static readonly Assembly ContractAssembly = typeof(ConfigParameters).Assembly;

            public override Type BindToType(string assemblyName, string typeName)
            {
                // The base binder resolves the name first and the check runs on the resolved type;
                // a refusal throws a JsonException subtype, which FromJsonSafe turns into null.
                var type = base.BindToType(assemblyName, typeName);
                if (!IsAllowed(type))
                {
                    throw new JsonSerializationException(StringExtensions.SafeFormat("Type {0} is not permitted for deserialization.", typeName));
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                // Allowed leaf types: primitives, enums, string and non-generic structs from the
                // core library such as DateTime, TimeSpan, Guid or decimal.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && !type.IsGenericType && type.Assembly == typeof(object).Assembly))
                {
                    return true;
                }
                if (type.IsGenericType)
                {
                    var definition = type.GetGenericTypeDefinition();
                    // A generic type passes only if its definition comes from
                    // System.Collections.Generic or a contract-linked assembly and every type
                    // argument also passes; example: List<string> passes, a List of a type from an
                    // unrelated assembly does not.
                    return (definition.Namespace == "System.Collections.Generic" || IsContractAssembly(definition.Assembly))
                        && type.GetGenericArguments().All(IsAllowed);
                }
                return IsContractAssembly(type.Assembly);
            }

            private static bool IsContractAssembly(Assembly assembly)
            {
                // Besides the contract assembly itself, any assembly that references it by
                // identical full name counts, which admits types from assemblies built against the
                // contract.
                return assembly == ContractAssembly
                    || assembly.GetReferencedAssemblies().Any(a => a.FullName == ContractAssembly.FullName);
            }
        }
        
        public static T AsConfigParameters<T>(this ConfigParametersJson param)
            where T : ConfigParameters
        {
            if (param == null)
            {
                return null;
            }
            // A null wrapper and null or empty JSON all yield null without attempting
            // deserialization.
            if (string.IsNullOrEmpty(param.ParametersJson))
            {
                return null;
            }
            return FromJsonSafe<T>(param.ParametersJson);
        }

        public static ConfigParameters AsConfigParameters(this ConfigParametersJson param)
        {
            if (param == null)
            {
                return null;
            }
            // Deserializes as the abstract base, so the recorded type name decides which concrete
            // class is built.
            return AsConfigParameters<ConfigParameters>(param);
        }

        public static ConfigParametersJson AsConfigParametersJson<T>(this T pluginConfig)
            where T : ConfigParameters
        {
            return AsConfigParametersJson(pluginConfig, new ConfigParametersJson());
        }

        public static ConfigParametersJson AsConfigParametersJson<T>(this T pluginConfig, ConfigParametersJson config)
            where T : ConfigParameters
        {
            // Reuses the given wrapper when one is passed and returns it; a null settings object
            // yields ParametersJson null rather than JSON text.
            config = config ?? new ConfigParametersJson();
            config.ParametersJson = pluginConfig == null ? null : ToJson(pluginConfig);
            return config;
        }

        public static string ToJson(object o)
        {
            return JsonConvert.SerializeObject(o, _serializerSettings);
        }

        public static T FromJson<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, _serializerSettings);
        }

        public static object FromJson(string value)
        {
            return JsonConvert.DeserializeObject(value, _serializerSettings);
        }

        public static T FromJsonSafe<T>(string value)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(value, _serializerSettings);
            }
            catch (JsonException ex)
            {
                _log.Debug(StringExtensions.SafeFormat("JSON deserialization failed.\nType:{0}\nJSON:{1}", typeof(T).FullName, value), ex);
                return default(T);
            }
        }

        /// <summary>
        /// Serialize and deserialize to create object clone with new reference.
        /// </summary>
        /// <typeparam name="T">Type of source</typeparam>
        /// <param name="other">Source from which a new clone is created.</param>
        /// <returns>Clone of source instance</returns>
        public static T Clone<T>(this T other)
        {
            if (ReferenceEquals(other, null))
            {
                return default (T);
            }
            // Every object in the graph must be binary-serializable; the stream is rewound before
            // the copy is read back.
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, other);
                ms.Position = 0;

                return (T) formatter.Deserialize(ms);
            }
        }
    }
}
