/*
 * Calls non-public static methods of Newtonsoft.Json through reflection. A generic lookup finds a
 * method by name and exact parameter types, and throws if it is missing. Each target is held in a
 * Lazy, so the lookup runs once, on first use. Thin wrappers invoke the cached MethodInfo with a
 * null target and cast the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace ValteMex.Serialization.Json
{
	/// <summary>
	/// Helper class for calling Newtonsoft.Json internals.
	/// </summary>
	[SuppressMessage("Style", "IDE1006:Naming Styles",
		Justification = "Shortness and style consistency over perf here. The compiler optimizes the static CC anyway.")]
	class NewtonsoftJsonInternals
	{
		static MethodInfo GetInternalStaticMethod<TFromClass>(string methodName, params Type[] parameterTypes)
		{
			if (string.IsNullOrWhiteSpace(methodName))
				throw new ArgumentException($"'{nameof(methodName)}' cannot be null or whitespace.", nameof(methodName));
			if (parameterTypes == null)
				throw new ArgumentNullException(nameof(parameterTypes));

			var type = typeof(TFromClass);
			// The exact parameter-type array picks a single overload. If no match exists,
			// GetMethod returns null, which the next check turns into an
			// InvalidOperationException.
			var method = type.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static, null, parameterTypes, null);
			if (method == null)
				throw new InvalidOperationException($"Method {methodName}({string.Join(", ", parameterTypes.Select(x => x.Name))}) not found on {type.FullName}");
			return method;
		}

		internal static Lazy<MethodInfo> JsonSerializationException_CreateMethod = new(() =>
			GetInternalStaticMethod<JsonSerializationException>("Create",
				new[] { typeof(JsonReader), typeof(string) }));

		internal static JsonSerializationException JsonSerializationException_Create(JsonReader reader, string message)
		{
			// The 'as' cast yields null instead of throwing if the result has another type.
			// Exceptions raised inside the target arrive wrapped in a TargetInvocationException.
			return JsonSerializationException_CreateMethod.Value.Invoke(null, new object[] { reader, message }) as JsonSerializationException;
		}

		internal static Lazy<MethodInfo> JsonSerializer_GetMatchingConverterMethod = new(() =>
			GetInternalStaticMethod<JsonSerializer>("GetMatchingConverter",
				new[] { typeof(IList<JsonConverter>), typeof(Type) }));

		internal static JsonConverter JsonSerializer_GetMatchingConverter(IList<JsonConverter> converters, Type objectType)
		{
			return JsonSerializer_GetMatchingConverterMethod.Value.Invoke(null, new object[] { converters, objectType }) as JsonConverter;
		}
	}
}
