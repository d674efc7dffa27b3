/*
 * Answers whether an object of a given SWIS entity type is currently unmanaged.
 * IsObjectStatusUnmanaged first checks the type against a list of managed-entity type names.
 * IsEntityTypeManagedEntity loads that list from Metadata.Entity on first use and keeps it for the
 * life of the instance. Only types found in the list then get a status query against the object
 * itself. The list is guarded by syncRoot and read through a volatile field, so concurrent first
 * calls load it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class SwisManagedEntityDAL : ISwisManagedEntityDAL
	{
		private readonly IInformationServiceProxyCreator swisProxyCreator;
		private readonly object syncRoot = new object();

		/// <summary>
		/// Stays null until the first load succeeds, and is only ever assigned a fully built set,
		/// so readers never see a half-filled one.
		/// </summary>
		private volatile HashSet<string> managedEntityTypes;

		public SwisManagedEntityDAL(IInformationServiceProxyCreator swisProxyCreator)
		{
			if (swisProxyCreator == null)
			{
				throw new ArgumentNullException("swisProxyCreator");
			}

			this.swisProxyCreator = swisProxyCreator;
		}

		/// <summary>
		/// Marked obsolete with the error flag set, so any use fails to compile and callers must
		/// pass a proxy creator.
		/// </summary>
		[Obsolete("pass IInformationServiceProxyCreator", true)]
		public SwisManagedEntityDAL() : this(SwisConnectionProxyPool.GetSystemCreator()) { }

		protected bool IsEntityTypeManagedEntity(string entityType)
		{
			if (entityType == null)
				throw new ArgumentNullException("entityType");

			// Double-checked: the outer test skips the lock once the set is loaded, and the inner
			// test stops a thread that waited on the lock from querying again. If the query
			// throws, the field stays null and the next call retries the load.
			if (managedEntityTypes == null)
			{
				lock (syncRoot)
				{
					if (managedEntityTypes == null)
					{
						using (var proxy = swisProxyCreator.Create())
						{
							// The local function below uses the proxy opened here, and that proxy
							// is disposed as soon as loading ends.
							LoadManagedEntitiesToMemory();

							void LoadManagedEntitiesToMemory()
							{
								log.Debug("Loading managed entities list");
								var dt = proxy.Query("SELECT FullName FROM Metadata.Entity WHERE Type ISA 'System.ManagedEntity'");
								// Case-insensitive, so a type name matches whatever its letter
								// case.
								var loadedTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
								foreach (var row in dt.Rows.Cast<System.Data.DataRow>())
								{
									var type = row[0].ToString();
									loadedTypes.Add(type);
								}
								managedEntityTypes = loadedTypes;
								if (log.IsDebugEnabled)
								{
									log.DebugFormat("Loaded managed entities list: {0}", string.Join(", ", loadedTypes.ToArray()));
								}
							}
						}
					}
				}
			}

			return managedEntityTypes.Contains(entityType);
		}

		public bool IsObjectStatusUnmanaged(string entityType, string uri)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");

			// A type outside the loaded list answers false without any status query; a null type
			// throws from the check above.
			if (!IsEntityTypeManagedEntity(entityType))
				return false;

			bool result;
			using (var proxy = swisProxyCreator.Create())
			{
				// The type name goes straight into the FROM clause, while the uri is passed as a
				// parameter. Any row with that Uri and Status 9 makes the result true, which is
				// logged as unmanaged.
				result = proxy.Query(string.Format("SELECT 1 as x FROM {0} ent WHERE ent.Uri = @uri AND ent.Status = 9", entityType),
					new Dictionary<string, object> { { "uri", uri } }).Rows.Count > 0;
				if (log.IsDebugEnabled)
				{
					log.DebugFormat("State of object {0}:{1} is {2}", entityType, uri, result ? "unamanged" : "managed");
				}
			}

			return result;
		}

		static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();
	}
}
