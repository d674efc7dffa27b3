/*
 * Builds a whitelist of which object types reach which calling methods, and emits one CSV row each
 * time a new type–method pair appears. LogObjectInfo wraps the object's runtime type with caller
 * and assembly data and passes it to one static storage shared by all callers. StoreObjectInfo
 * merges that into the whitelist; only on a change does it queue a row and call DoAction. The
 * Action override persists the whitelist to the data file and appends the queued rows. Every step
 * swallows exceptions, so logging never disturbs the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ValteMex.Serialization.Json.Observers.PropertyBag;

public class PropertyBagWhiteListCollector : WhiteListCollector
{
	static readonly string path = Path.Combine(
		Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
		"ValteMex", "Logs", "WhiteList", "PropertyBag");

	/// <summary>
	/// Created once, at type initialization. The .log name comes from GetCurrentDomainFilename,
	/// while the CSV name is fixed.
	/// </summary>
	static readonly PropertyBagWhiteListStorage defaultStorage = 
		new(Path.Combine(path, $"{GetCurrentDomainFilename()}.log"), Path.Combine(path, $"PropertyBagWhiteListData.csv"));

	public static void LogObjectInfo(object obj, MethodBase stackTraceMethod, AssemblyName assemblyName)
	{
		try
		{
			// A null object has no runtime type to record, so it is dropped silently.
			if (obj == null)
				return;

			var type = obj.GetType();
			defaultStorage.StoreObjectInfo(new PropertyBagWhiteListLogInfo()
			{
				ExecutingAssemblyName = GetExecutingAssemblyName() ?? defaultStorage.undefined,
				StackTraceMethod = stackTraceMethod,
				ProjectName = assemblyName,
				TypeInfo = new()
				{
					Type = type,
					TypeName = type.FullName,
				}
			});
		}
		catch
		{
		}
	}

	static string GetExecutingAssemblyName()
	{
		try
		{
			// Strips both prefixes; for example, "domain-X" becomes "X". When the result is
			// "Orion", the current module file name is used instead.
			var filename = GetCurrentDomainFilename().Replace("domain-", string.Empty).Replace("Service-", string.Empty);
			return filename == "Orion"
				? defaultStorage.GetCurrentModuleFileName()
				: filename;
		}
		catch
		{
			return null;
		}
	}
}

class TypeInfo
{
	public Type Type { get; set; }
	public string TypeName { get; set; }
}

class PropertyBagWhiteListLogInfo
{
	public string ExecutingAssemblyName { get; set; }
	public AssemblyName ProjectName { get; set; }
	public MethodBase StackTraceMethod { get; set; }
	public TypeInfo TypeInfo { get; set; }
}

class PropertyBagWhiteListStorage : WhiteListStorage
{
	protected override bool AppendOipMessages(OipMessages oip, string path, string columns = "Module, ExecutingAssembly, PropertyBagProject, CallingMethod, Type")
	{
		try
		{
			return base.AppendOipMessages(oip, path, columns);
		}
		catch
		{
			// A failure in the base append is reported as false instead of being thrown.
			return false;
		}
	}

	protected override void Action()
	{
		try
		{
			PersistWhiteList(_whiteList, _dataFile);
			AppendOipMessages(_oip, _oipFile, $"Module, ExecutingAssembly, PropertyBagProject, CallingMethod, Type");
		}
		catch
		{
		}
	}

	internal readonly string undefined = "-undefined-";

	internal PropertyBagWhiteListStorage(string appDomainFile, string oipFile) : base(appDomainFile, oipFile)
	{
	}

	internal void StoreObjectInfo(PropertyBagWhiteListLogInfo info)
	{
		try
		{
			var serializedObjectType = info.TypeInfo.Type.FullName ?? "Type: " + info.TypeInfo.TypeName;
			var method = info.StackTraceMethod?.ToString() ?? undefined;
			var project = info.ProjectName.Name ?? undefined;
			var executingAssemblyName = info.ExecutingAssemblyName ?? undefined;

			bool changed = false;

			// Both the outer and inner keys are the type name. A new entry stores a one-element
			// method array. An existing entry gets the method appended with duplicates removed,
			// and changed becomes true only if the array grew. For example, [A] plus A stays [A]
			// (no change), while [A] plus B becomes [A, B] (change).
			_whiteList.Data
				.GetOrAdd(serializedObjectType, _ => new WhiteListTypeRecord())
				.AddOrUpdate(serializedObjectType, _ =>
				{
					changed = true;
					return new[] { method };
				},
				(type, methods) =>
				{
					var newMethods = methods.Concat(new[] { method }).Distinct().ToArray();
					changed = methods.Length != newMethods.Length;
					return newMethods;
				});

			// Only a new pair produces a CSV row and a persistence call, so repeats cost just the
			// dictionary lookup.
			if (changed)
			{
				var oipMessageData = new[]
				{
					GetCurrentModuleFileName(),
					IsWebModule ? _webProcessName : executingAssemblyName,
					project,
					method,
					serializedObjectType
				};

				// Each field is escaped before joining, and the field order matches the column
				// header written in Action.
				_oip.Push(string.Join(",", oipMessageData.Select(EscapeCsvString)));

				DoAction();
			}
		}
		catch
		{
		}
	}
}
