/*
 * Keeps an in-memory cache of custom property definitions and plugin-supplied usage data, and
 * reloads it when watched report schema files are written. The static constructor maps table names
 * to ID columns, watches the install folder for writes to matching schema files, and runs a first
 * load. Each write restarts a 500 ms one-shot timer. When that timer expires it calls
 * VerifyCustomPropertiesLoaded, which compares each tracked file's write time with the recorded
 * one and reloads under _syncRoot. A failed load leaves empty collections and schedules a
 * one-minute retry. Readers take the same lock, and value reads and writes go through
 * CustomPropertyDAL using the table's ID column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Timers;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
	public static class CustomPropertyMgr
	{
		/// <summary>
		/// Guards the cached collections and _lastModified; the reader methods and the reload path
		/// lock on it.
		/// </summary>
		private static readonly object _syncRoot;

		private static readonly Log _myLog;

		/// <summary>
		/// Recorded UTC write time per tracked schema file path; seeding with DateTime.MinValue
		/// makes the first check treat every existing file as changed.
		/// </summary>
		private static readonly IDictionary<string, DateTime> _lastModified;

		private static string _reportWriterSchemaPath;

		/// <summary>
		/// Maps a table name to its ID column name, ignoring case; GetCustomProp and SetCustomProp
		/// need the table to be a key here.
		/// </summary>
		private static readonly Hashtable _tablesToIDFields;

		/// <summary>
		/// Debounce timer: one-shot, and restarted on each file change event, so a burst of writes
		/// yields a single reload.
		/// </summary>
		private static readonly System.Timers.Timer fileWatcherTimer;

		private static CustomPropertyCollection _customProperties;

		private static List<string> _entitiesSupportingCustomPropertyUsages;

		private static List<CustomPropertyUsage> _customPropertyUsages;

		private static readonly TimeSpan retryInterval;

		/// <summary>
		/// One-shot timer for reloading after a failed load; each failure path that creates one
		/// assigns it here.
		/// </summary>
		private static System.Threading.Timer retryTimer;

		/// <summary>
		/// SQL Server's smallest datetime as a DateTime; ChangeType returns it in place of
		/// DateTime.MinValue, which lies outside that range.
		/// </summary>
		private static DateTime DateMinValue
		{
			get
			{
				return (DateTime)SqlDateTime.MinValue;
			}
		}

		public static event EventHandler CustomPropertiesChanged;

		static CustomPropertyMgr()
		{
			CustomPropertyMgr._syncRoot = new object();
			CustomPropertyMgr._myLog = new Log();
			CustomPropertyMgr._lastModified = new Dictionary<string, DateTime>();
			CustomPropertyMgr._reportWriterSchemaPath = RegistrySettings.GetInstallLocation();
			CustomPropertyMgr._tablesToIDFields = new Hashtable(StringComparer.OrdinalIgnoreCase);
			CustomPropertyMgr.fileWatcherTimer = new System.Timers.Timer(500);
			CustomPropertyMgr.retryInterval = TimeSpan.FromMinutes(1);
			// Starting with an empty handler keeps the event field non-null unless it is
			// reassigned inside this class.
			CustomPropertyMgr.CustomPropertiesChanged = delegate(object a, EventArgs b)
			{
			};
			// Only files present now are tracked; a matching file created later is not added to
			// _lastModified. If the folder can't be listed, the exception escapes the static
			// constructor and the type fails to initialize.
			string[] files = Directory.GetFiles(CustomPropertyMgr._reportWriterSchemaPath, "*OrionReportWriter.Schema");
			CustomPropertyMgr._tablesToIDFields.Add("Nodes", "NodeID");
			CustomPropertyMgr._tablesToIDFields.Add("NodesCustomProperties", "NodeID");
			CustomPropertyMgr._tablesToIDFields.Add("Interfaces", "InterfaceID");
			CustomPropertyMgr._tablesToIDFields.Add("Volumes", "VolumeID");
			CustomPropertyMgr._tablesToIDFields.Add("ReportDefinitions", "ReportID");
			CustomPropertyMgr._tablesToIDFields.Add("AlertConfigurationsCustomProperties", "AlertID");
			CustomPropertyMgr._tablesToIDFields.Add("ContainerCustomProperties", "ContainerID");

			// With AutoReset false the timer fires once per Start, so Stop followed by Start in
			// SchemaHasChanged restarts the full 500 ms interval.
			CustomPropertyMgr.fileWatcherTimer.AutoReset = false;
			CustomPropertyMgr.fileWatcherTimer.Enabled = false;
			CustomPropertyMgr.fileWatcherTimer.Elapsed += new ElapsedEventHandler(CustomPropertyMgr.SchemaHasChangedDelayed);
			// Only the Changed event is handled, filtered to last-write changes, so renames and
			// deletions don't trigger a reload.
			FileSystemWatcher watcher = new FileSystemWatcher()
			{
				Path = CustomPropertyMgr._reportWriterSchemaPath,
				Filter = "*OrionReportWriter.Schema",
				NotifyFilter = NotifyFilters.LastWrite
			};
			watcher.Changed += new FileSystemEventHandler(CustomPropertyMgr.SchemaHasChanged);
			watcher.EnableRaisingEvents = true;
			// Empty collections are installed before the first load so that the reader methods
			// find non-null fields even if loading throws.
			CustomPropertyMgr.InitializeWithEmptyCollections();
			foreach (string file in files)
			{
				// Example: two schema files found are both seeded with MinValue, so the check
				// below sees both as changed and loads once; with no files, nothing loads and the
				// collections stay empty.
				CustomPropertyMgr._lastModified.Add(file, DateTime.MinValue);
			}
			try
			{
				// Both flags are false, so a successful load raises CustomPropertiesChanged
				// immediately rather than through the debounce timer.
				CustomPropertyMgr.VerifyCustomPropertiesLoaded(false, false);
			}
			catch (Exception exception)
			{
				CustomPropertyMgr._myLog.ErrorFormat("Exception loading custom properties. Will retry in {0} seconds.\n{1}", new object[] { CustomPropertyMgr.retryInterval.TotalSeconds, exception });
				// Resets to empty collections because the load may have replaced some fields
				// before throwing, for example the properties loaded but the usage data failed.
				CustomPropertyMgr.InitializeWithEmptyCollections();
				// A period of -1 (Timeout.Infinite) makes the timer fire once after one minute;
				// RetryLoadCustomProperties rearms it on further failures.
				CustomPropertyMgr.retryTimer = new System.Threading.Timer(new TimerCallback(CustomPropertyMgr.RetryLoadCustomProperties), null, (int)CustomPropertyMgr.retryInterval.TotalMilliseconds, -1);
			}
		}

		/// <summary>
		/// Starts tracking schema files under another folder. It adds a watcher on that folder and
		/// replaces the tracked file set with that folder's files, seeded at DateTime.MinValue, so
		/// the check below reloads if any of them exists.
		/// </summary>
		internal static void SetupReportSchemaPath(string reportSchemaPath)
		{
			string[] files = Directory.GetFiles(reportSchemaPath, "*OrionReportWriter.Schema");
			FileSystemWatcher watcher = new FileSystemWatcher()
			{
				Path = reportSchemaPath,
				Filter = "*OrionReportWriter.Schema",
				NotifyFilter = NotifyFilters.LastWrite
			};
			watcher.Changed += new FileSystemEventHandler(CustomPropertyMgr.SchemaHasChanged);
			watcher.EnableRaisingEvents = true;
			// Clearing drops the earlier folder's files, so later checks compare only the new
			// folder's files.
			CustomPropertyMgr._lastModified.Clear();
			for (int i = 0; i < files.Length; i++)
			{
				string file = files[i];
				CustomPropertyMgr._lastModified.Add(file, DateTime.MinValue);
			}
			try
			{
				CustomPropertyMgr.VerifyCustomPropertiesLoaded(false, false);
			}
			catch (Exception exception)
			{
				CustomPropertyMgr._myLog.ErrorFormat("Exception loading custom properties. Will retry in {0} seconds.\n{1}", new object[] { CustomPropertyMgr.retryInterval.TotalSeconds, exception });
				CustomPropertyMgr.InitializeWithEmptyCollections();
				CustomPropertyMgr.retryTimer = new System.Threading.Timer(new TimerCallback(CustomPropertyMgr.RetryLoadCustomProperties), null, (int)CustomPropertyMgr.retryInterval.TotalMilliseconds, -1);
			}
		}

		private static void InitializeWithEmptyCollections()
		{
			CustomPropertyMgr._customProperties = new CustomPropertyCollection(new CustomProperty[0]);
			CustomPropertyMgr._customPropertyUsages = new List<CustomPropertyUsage>();
			CustomPropertyMgr._entitiesSupportingCustomPropertyUsages = new List<string>();
		}

		/// <summary>
		/// Runs on a thread-pool thread. On success the retry timer is disposed; on failure it is
		/// rearmed for another single minute, so retries continue until a load succeeds.
		/// </summary>
		private static void RetryLoadCustomProperties(object state)
		{
			try
			{
				CustomPropertyMgr.VerifyCustomPropertiesLoaded(false, false);
				CustomPropertyMgr.retryTimer.Dispose();
			}
			catch (Exception exception)
			{
				CustomPropertyMgr._myLog.ErrorFormat("Exception loading custom properties. Will retry in {0} seconds.\n{1}", new object[] { CustomPropertyMgr.retryInterval.TotalSeconds, exception });
				CustomPropertyMgr.retryTimer.Change((int)CustomPropertyMgr.retryInterval.TotalMilliseconds, -1);
			}
		}

		/// <summary>
		/// Each Changed event stops and restarts the debounce timer; for example, events at 0, 100
		/// and 300 ms produce one reload about 800 ms after the first.
		/// </summary>
		private static void SchemaHasChanged(object sender, FileSystemEventArgs e)
		{
			try
			{
				CustomPropertyMgr._myLog.Debug("Custom properties manager: schema changed: " + e.FullPath);
				CustomPropertyMgr.fileWatcherTimer.Stop();
				CustomPropertyMgr.fileWatcherTimer.Start();
			}
			catch (Exception ex)
			{
				CustomPropertyMgr._myLog.Error("Error while setting timer for schema: " + e.FullPath, ex);
			}
		}

		/// <summary>
		/// Runs after the debounce on a thread-pool thread; a reload happens only if a tracked
		/// file's write time has actually advanced. On failure a new retry timer is created, and
		/// the unadvanced timestamps let the retry see the change again.
		/// </summary>
		private static void SchemaHasChangedDelayed(object sender, ElapsedEventArgs e)
		{
			try
			{
				CustomPropertyMgr._myLog.Debug("Custom properties manager: schema changed with delay.");
				CustomPropertyMgr.VerifyCustomPropertiesLoaded(false, false);
			}
			catch (Exception exception)
			{
				CustomPropertyMgr._myLog.Error("Error loading schema", exception);
				CustomPropertyMgr.retryTimer = new System.Threading.Timer(new TimerCallback(CustomPropertyMgr.RetryLoadCustomProperties), null, (int)CustomPropertyMgr.retryInterval.TotalMilliseconds, -1);
			}
		}

		/// <summary>
		/// Called from VerifyCustomPropertiesLoaded while _syncRoot is held, so handlers run under
		/// the lock; because Monitor is reentrant, a handler on the same thread can still call this
		/// class's readers. The sender is null.
		/// </summary>
		private static void RaiseCustomPropertiesChanged()
		{
			EventHandler eventHandler = CustomPropertyMgr.CustomPropertiesChanged;
			if (eventHandler == null)
			{
				CustomPropertyMgr._myLog.Debug("RaiseCustomPropertiesChanged: Event is null)");
				return;
			}
			CustomPropertyMgr._myLog.Debug("RaiseCustomPropertiesChanged: Calling event");
			eventHandler(null, EventArgs.Empty);
		}

		/// <summary>
		/// Returns false rather than throwing when the collection is null; the lookup is by entity
		/// name, not table name.
		/// </summary>
		public static bool IsCustomByEntity(string entityName, string fieldName)
		{
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				if (CustomPropertyMgr._customProperties == null)
				{
					return false;
				}
				return CustomPropertyMgr._customProperties.GetCustomPropertyByEntity(entityName, fieldName) != null;
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
		}

		/// <summary>
		/// Keyed by database table name; GetCustomProp and SetCustomProp use it to reject unknown
		/// properties.
		/// </summary>
		public static bool IsCustom(string tableName, string fieldName)
		{
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				if (CustomPropertyMgr._customProperties == null)
				{
					return false;
				}
				return CustomPropertyMgr._customProperties.GetCustomProperty(tableName, fieldName) != null;
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
		}

		/// <summary>
		/// The lock covers only the call into the collection; any enumeration of the returned
		/// sequence happens after it is released.
		/// </summary>
		public static IEnumerable<CustomProperty> GetCustomPropertiesForEntity(string entityName)
		{
			IEnumerable<CustomProperty> customPropertiesForEntity;
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				customPropertiesForEntity = CustomPropertyMgr._customProperties.GetCustomPropertiesForEntity(entityName);
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
			return customPropertiesForEntity;
		}

		public static IEnumerable<CustomProperty> GetCustomPropertiesForSourceEntity(string entityName)
		{
			IEnumerable<CustomProperty> customPropertiesForSourceEntity;
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				customPropertiesForSourceEntity = CustomPropertyMgr._customProperties.GetCustomPropertiesForSourceEntity(entityName);
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
			return customPropertiesForSourceEntity;
		}

		public static IEnumerable<CustomProperty> GetCustomPropertiesForTable(string tableName)
		{
			IEnumerable<CustomProperty> customPropertiesForTable;
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				customPropertiesForTable = CustomPropertyMgr._customProperties.GetCustomPropertiesForTable(tableName);
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
			return customPropertiesForTable;
		}

		/// <summary>
		/// Obsolete with error set to true makes any compiled call to this overload a compile
		/// error; it forwards without forcing a load.
		/// </summary>
		[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
		public static IEnumerable<CustomProperty> GetCustomProperties()
		{
			return CustomPropertyMgr.GetCustomProperties(false);
		}

		/// <summary>
		/// With forceLoad true, VerifyCustomPropertiesLoaded reloads from the database even when no
		/// schema file changed, and the change event is raised only if a file also changed. The
		/// current collection is then read under the lock.
		/// </summary>
		public static IEnumerable<CustomProperty> GetCustomProperties(bool forceLoad)
		{
			if (forceLoad)
			{
				CustomPropertyMgr.VerifyCustomPropertiesLoaded(true, true);
			}
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				return CustomPropertyMgr._customProperties.GetCustomProperties();
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
		}

		[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
		public static IList<string> GetPropNamesForEntity(string entityName, bool includeUnsortable)
		{
			IList<string> list;
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				// Unsortable properties are dropped unless includeUnsortable is true; names are
				// sorted with default string ordering.
				list = (
					from cp in CustomPropertyMgr._customProperties.GetCustomPropertiesForEntity(entityName)
					where includeUnsortable || cp.IsSortable
					orderby cp.PropertyName
					select cp.PropertyName).ToList<string>();
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
			return list;
		}

		public static IList<string> GetPropNamesForTable(string tableName, bool includeUnsortable)
		{
			// The accept-all filter leaves only the sortable check in effect.
			return CustomPropertyMgr.GetPropNamesForTable(tableName, includeUnsortable, (CustomProperty x) => true);
		}

		public static IList<string> GetGroupingPropNamesForTable(string tableName, bool includeUnsortable)
		{
			// Keeps only properties for which CustomProperty.IsUsageAllowed accepts the
			// "IsForGrouping" usage.
			return CustomPropertyMgr.GetPropNamesForTable(tableName, includeUnsortable, (CustomProperty cp) => cp.IsUsageAllowed("IsForGrouping"));
		}

		/// <summary>
		/// A null tableName throws before the lock is taken, while a null filter is replaced by
		/// accept-all. Example: with includeUnsortable false, an unsortable property is dropped
		/// even when the filter accepts it. Results are property names sorted by name.
		/// </summary>
		public static IList<string> GetPropNamesForTable(string tableName, bool includeUnsortable, Func<CustomProperty, bool> filter)
		{
			IList<string> list;
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}
			if (filter == null)
			{
				filter = (CustomProperty x) => true;
			}
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				list = (
					from cp in CustomPropertyMgr._customProperties.GetCustomPropertiesForTable(tableName)
					where filter(cp) && (includeUnsortable || cp.IsSortable)
					orderby cp.PropertyName
					select cp.PropertyName).ToList<string>();
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
			return list;
		}

		/// <summary>
		/// Keeps the cached names, unsortable ones included, that the DAL also reports for the
		/// table, in their sorted order; the DAL query runs outside the lock.
		/// </summary>
		public static IList<string> GetPropNamesForTableClean(string tableName)
		{
			IList<string> propertyListFromTable = CustomPropertyDAL.GetPropertyListFromTable(tableName);
			return CustomPropertyMgr.GetPropNamesForTable(tableName, true).Where<string>((string name) => propertyListFromTable.Contains(name)).ToList<string>();
		}

		/// <summary>
		/// These lookups read _customProperties without taking _syncRoot. A reload swaps the whole
		/// field, so each call sees either the old or the new collection.
		/// </summary>
		public static CustomProperty GetCustomPropertyByEntity(string entityName, string propName)
		{
			return CustomPropertyMgr._customProperties.GetCustomPropertyByEntity(entityName, propName);
		}

		public static CustomProperty GetCustomProperty(string tableName, string propName)
		{
			return CustomPropertyMgr._customProperties.GetCustomProperty(tableName, propName);
		}

		[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
		public static Type GetTypeForPropByEntity(string entityName, string propName)
		{
			CustomProperty customPropertyByEntity = CustomPropertyMgr._customProperties.GetCustomPropertyByEntity(entityName, propName);
			if (customPropertyByEntity == null)
			{
				return null;
			}
			return customPropertyByEntity.PropertyType;
		}

		public static Type GetTypeForProp(string tableName, string propName)
		{
			CustomProperty customProperty = CustomPropertyMgr._customProperties.GetCustomProperty(tableName, propName);
			if (customProperty == null)
			{
				return null;
			}
			return customProperty.PropertyType;
		}

		/// <summary>
		/// Throws ArgumentException for unknown properties, then reads the ID column from
		/// _tablesToIDFields by table name, ignoring case; for example, "nodes" gives "NodeID".
		/// </summary>
		public static string GetCustomProp(string tableName, string propName, int objectID)
		{
			if (!CustomPropertyMgr.IsCustom(tableName, propName))
			{
				throw new ArgumentException(string.Format("Custom Property {0}.{1} does not exist.", tableName, propName));
			}
			return CustomPropertyDAL.GetCustomPropertyValueForObject(tableName, propName, CustomPropertyMgr._tablesToIDFields[tableName].ToString(), objectID);
		}

		/// <summary>
		/// Returns the cached DatabaseColumnLength. The error message here lists the property
		/// before the table, the reverse of GetCustomProp.
		/// </summary>
		public static int GetCustomPropSize(string tableName, string propName)
		{
			CustomProperty customProperty = CustomPropertyMgr._customProperties.GetCustomProperty(tableName, propName);
			if (customProperty == null)
			{
				throw new ArgumentException(string.Format("The Custom Property {0} does not exist for table {1}.", propName, tableName));
			}
			return customProperty.DatabaseColumnLength;
		}

		/// <summary>
		/// Passes the property's cached type so the DAL can handle the value; the existence check
		/// and the type lookup are separate reads of the cache.
		/// </summary>
		public static void SetCustomProp(string tableName, string propName, int objectID, object value)
		{
			if (!CustomPropertyMgr.IsCustom(tableName, propName))
			{
				throw new ArgumentException(string.Format("Custom Property {0}.{1} does not exist.", tableName, propName));
			}
			CustomPropertyDAL.SetCustomPropertyValueForObject(tableName, propName, CustomPropertyMgr._tablesToIDFields[tableName].ToString(), objectID, value, CustomPropertyMgr.GetTypeForProp(tableName, propName));
		}

		/// <summary>
		/// Converts a value to a target type with fallbacks instead of throwing. A null value gives
		/// an empty string, and a null type returns the value unchanged. Conversion failures are
		/// logged and replaced by a default.
		/// </summary>
		public static object ChangeType(object value, Type type)
		{
			if (value == null)
			{
				return string.Empty;
			}
			if (type == null)
			{
				return value;
			}
			object obj;
			try
			{
				if (type == typeof(DateTime))
				{
					// Empty date text yields an empty string rather than a DateTime.
					if (string.IsNullOrEmpty(value.ToString()))
					{
						obj = string.Empty;
					}
					else
					{
						DateTime dateMinValue;
						// Parses with US English formats first, then with the current culture. For
						// example, day-first text with a day above 12 fails as a US month and is
						// retried; if both parses fail, the SQL minimum datetime is returned.
						if (!DateTime.TryParse(value.ToString(), (new CultureInfo("en-us")).DateTimeFormat, DateTimeStyles.None, out dateMinValue))
						{
							dateMinValue = DateTime.MinValue;
						}
						// This also fires when the text really is DateTime.MinValue, which is then
						// reparsed with the current culture.
						if (dateMinValue == DateTime.MinValue)
						{
							DateTime.TryParse(value.ToString(), out dateMinValue);
						}
						obj = (dateMinValue == DateTime.MinValue ? CustomPropertyMgr.DateMinValue : dateMinValue);
					}
				}
				else if ((type.Equals(typeof(double)) || type.Equals(typeof(float))) || type.Equals(typeof(float)))
				{
					// For floating types, empty text yields a boxed double 0 even when float was
					// asked for; otherwise the text is parsed with current-culture separators.
					if (string.IsNullOrEmpty(value.ToString()))
					{
						obj = 0d;
					}
					else if (type.Equals(typeof(double)))
					{
						obj = double.Parse(value.ToString(), NumberFormatInfo.CurrentInfo);
					}
					else
					{
						obj = float.Parse(value.ToString(), NumberFormatInfo.CurrentInfo);
					}
				}
				else
				{
					// Any other type goes through Convert.ChangeType; unsupported or malformed
					// conversions throw and land in the catch below.
					obj = Convert.ChangeType(value, type);
				}
			}
			catch (Exception exception)
			{
				// Fallbacks: floating types get 0, as a boxed double when the text is empty and a
				// boxed int otherwise. Int, long and short get a boxed int 0, bool gets false, and
				// any other type gets the original value back.
				CustomPropertyMgr._myLog.ErrorFormat("An error has occured while changing type of a property: {0}. Assigning min value.", new object[] { exception });
				if (type.Equals(typeof(float)) || type.Equals(typeof(float)) || type.Equals(typeof(double)))
				{
					obj = (string.IsNullOrEmpty(value.ToString()) ? 0d : (object)0);
				}
				else if ((type.Equals(typeof(int)) || type.Equals(typeof(long)) ? true : type.Equals(typeof(short))))
				{
					obj = 0;
				}
				else
				{
					obj = (type.Equals(typeof(bool)) ? false : value);
				}
			}
			return obj;
		}

		/// <summary>
		/// AsReadOnly wraps the list current at the call; a reload assigns a new list, so a wrapper
		/// obtained earlier keeps showing the old usages.
		/// </summary>
		public static IEnumerable<CustomPropertyUsage> GetCustomPropertyUsages()
		{
			ReadOnlyCollection<CustomPropertyUsage> customPropertyUsages;
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				customPropertyUsages = CustomPropertyMgr._customPropertyUsages.AsReadOnly();
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
			return customPropertyUsages;
		}

		/// <summary>
		/// Usages with no compatible entities apply to every entity; others must list entityName,
		/// ignoring case. The query is deferred, so filtering runs when the caller enumerates,
		/// after the lock is released, over the list that was current here.
		/// </summary>
		public static IEnumerable<CustomPropertyUsage> GetCustomPropertyUsages(string entityName)
		{
			IEnumerable<CustomPropertyUsage> customPropertyUsages;
			if (entityName == null)
			{
				throw new ArgumentNullException("entityName");
			}
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				customPropertyUsages = 
					from cp in CustomPropertyMgr._customPropertyUsages
					where cp.CompatibleEntitites.Count == 0 || cp.CompatibleEntitites.Contains(entityName, StringComparer.OrdinalIgnoreCase)
					select cp;
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
			return customPropertyUsages;
		}

		/// <summary>
		/// Same wrapper behaviour as GetCustomPropertyUsages(); entity names repeated across
		/// plugins are kept as duplicates.
		/// </summary>
		public static IEnumerable<string> GetEntitiesSupportingCustomPropertyUsage()
		{
			IEnumerable<string> entitiesSupportingCustomPropertyUsages;
			object syncRoot;
			Monitor.Enter(syncRoot = CustomPropertyMgr._syncRoot);
			try
			{
				entitiesSupportingCustomPropertyUsages = CustomPropertyMgr._entitiesSupportingCustomPropertyUsages.AsReadOnly();
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
			return entitiesSupportingCustomPropertyUsages;
		}

		/// <summary>
		/// Returns false as soon as any tracked file is newer than its recorded time, and true
		/// otherwise, including when no files are tracked.
		/// </summary>
		[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
		public static bool IsUpToDate()
		{
			bool flag;
			lock (CustomPropertyMgr._syncRoot)
			{
				foreach (string key in CustomPropertyMgr._lastModified.Keys)
				{
					FileInfo fileInfo = new FileInfo(key);
					if (CustomPropertyMgr._lastModified[key] >= fileInfo.LastWriteTimeUtc)
					{
						continue;
					}
					flag = false;
					return flag;
				}
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// The whole check and reload run under _syncRoot, so readers block until the new
		/// collections are in place. Only existing files newer than their recorded time count as
		/// changed; a missing file is logged on every check and its entry is never updated.
		/// </summary>
		private static void VerifyCustomPropertiesLoaded(bool delaySchemaChangeEvent = false, bool forceLoad = false)
		{
			bool flag = false;
			Dictionary<string, DateTime> changedFiles = new Dictionary<string, DateTime>();
			lock (CustomPropertyMgr._syncRoot)
			{
				string[] array = CustomPropertyMgr._lastModified.Keys.ToArray<string>();
				for (int i = 0; i < array.Length; i++)
				{
					string str = array[i];
					FileInfo fileInfo = new FileInfo(str);
					if (!fileInfo.Exists)
					{
						CustomPropertyMgr._myLog.ErrorFormat("Schema file {0} does not exist within the {1} folder", fileInfo.FullName, fileInfo.DirectoryName);
					}
					else
					{
						CustomPropertyMgr._myLog.DebugFormat("Verify schema file: {0}, file date: {1}", str, fileInfo.LastWriteTimeUtc);
						if (CustomPropertyMgr._lastModified[str] < fileInfo.LastWriteTimeUtc)
						{
							CustomPropertyMgr._myLog.DebugFormat("Schema file changed: {0}, loading custom properties ", str);
							// The timestamp is recorded only after the load succeeds, so if the
							// load throws, later checks see this change again.
							changedFiles[str] = fileInfo.LastWriteTimeUtc;
							flag = true;
						}
					}
				}
				// A forced load runs even with no changed files, and the !forceLoad check below
				// then prevents a second load.
				if (forceLoad)
				{
					CustomPropertyMgr.LoadCustomProperties();
				}
				if (flag)
				{
					if (!forceLoad)
					{
						CustomPropertyMgr.LoadCustomProperties();
					}
					// Only files seen as changed in this pass are advanced; the others keep their
					// recorded times.
					foreach (KeyValuePair<string, DateTime> changedFile in changedFiles)
					{
						CustomPropertyMgr._lastModified[changedFile.Key] = changedFile.Value;
					}
					// Without the delay flag the event is raised at once; otherwise the debounce
					// timer is restarted, and its callback repeats this check without the delay
					// flag.
					if (!delaySchemaChangeEvent)
					{
						CustomPropertyMgr.RaiseCustomPropertiesChanged();
					}
					else
					{
						CustomPropertyMgr.fileWatcherTimer.Stop();
						CustomPropertyMgr.fileWatcherTimer.Start();
					}
				}
			}
		}

		/// <summary>
		/// Replaces the property collection from the database first, then the usage data; if the
		/// usage step throws, the new properties stay in place while the usage lists may be the
		/// previous ones.
		/// </summary>
		private static void LoadCustomProperties()
		{
			CustomPropertyMgr._myLog.Debug("Loading custom properties...");
			CustomPropertyMgr._customProperties = new CustomPropertyCollection(CustomPropertyDAL.GetCustomProperties());
			CustomPropertyMgr._myLog.Debug("Custom properties loaded");
			CustomPropertyMgr.LoadCustomPropertiesUsageData();
		}

		/// <summary>
		/// Usage data comes from installed modules that expose a CustomPropertiesPlugin, then from
		/// standalone plugin files. Both lists are rebuilt from scratch and then extended, so each
		/// reload reflects only the current sources.
		/// </summary>
		private static void LoadCustomPropertiesUsageData()
		{
			List<CustomPropertiesPlugin> list = (
				from x in ModulesCollector.GetInstalledModules()
				where x.CustomPropertiesPlugin != null
				select x.CustomPropertiesPlugin).ToList<CustomPropertiesPlugin>();
			CustomPropertyMgr._customPropertyUsages = new List<CustomPropertyUsage>(
				from plugin in list
				from usage in plugin.CustomPropertyUsages
				select usage);
			CustomPropertyMgr._entitiesSupportingCustomPropertyUsages = new List<string>(
				from plugin in list
				from entity in plugin.EntitiesSupportingCustomPropertyUsages
				select entity);
			foreach (CustomPropertiesPlugin independentCustomPropertiesPlugin in CustomPropertyMgr.GetIndependentCustomPropertiesPlugins())
			{
				CustomPropertyMgr._customPropertyUsages.AddRange(independentCustomPropertiesPlugin.CustomPropertyUsages);
				CustomPropertyMgr._entitiesSupportingCustomPropertyUsages.AddRange(independentCustomPropertiesPlugin.EntitiesSupportingCustomPropertyUsages);
			}
		}

		/// <summary>
		/// Looks only in the top level of InstallPath\Plugins\CustomProperties for *.plugin files;
		/// a missing folder yields an empty list, and files that fail to load are skipped.
		/// </summary>
		private static IEnumerable<CustomPropertiesPlugin> GetIndependentCustomPropertiesPlugins()
		{
			List<CustomPropertiesPlugin> customPropertiesPlugins = new List<CustomPropertiesPlugin>();
			string pluginsDirectory = Path.Combine(Path.Combine(OrionConfiguration.InstallPath, "Plugins"), "CustomProperties");
			if (!Directory.Exists(pluginsDirectory))
			{
				CustomPropertyMgr._myLog.DebugFormat("No independent plugins directory for custom properties found at {0}.", pluginsDirectory);
				return customPropertiesPlugins;
			}
			string[] pluginFiles = Directory.GetFiles(pluginsDirectory, "*.plugin", SearchOption.TopDirectoryOnly);
			for (int i = 0; i < pluginFiles.Length; i++)
			{
				string pluginFile = pluginFiles[i];
				CustomPropertiesPlugin customPropertiesPluginFromFile = CustomPropertyMgr.LoadCustomPropertiesPluginFromFile(pluginFile);
				if (customPropertiesPluginFromFile != null)
				{
					customPropertiesPlugins.Add(customPropertiesPluginFromFile);
				}
			}
			return customPropertiesPlugins;
		}

		/// <summary>
		/// Any read or parse error is logged as a warning and returned as null, so one bad file
		/// doesn't stop the others from loading.
		/// </summary>
		private static CustomPropertiesPlugin LoadCustomPropertiesPluginFromFile(string file)
		{
			CustomPropertiesPlugin customPropertiesPlugin;
			try
			{
				customPropertiesPlugin = CustomPropertiesPlugin.Load(XElement.Load(file));
			}
			catch (Exception exception)
			{
				CustomPropertyMgr._myLog.Warn(string.Format("Error processing custom properties plugin file {0}", file), exception);
				customPropertiesPlugin = null;
			}
			return customPropertiesPlugin;
		}
	}
}
