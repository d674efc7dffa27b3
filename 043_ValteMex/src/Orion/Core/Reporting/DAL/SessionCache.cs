using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Reporting.Models;
using ReportJobConfiguration = ValteMex.Orion.Core.Common.Models.ReportJobConfiguration;

namespace ValteMex.Orion.Core.Reporting.DAL
{
	/// <summary>
	/// The SessionReportCache maintains an on-demand cache of report configurations. It
	/// relies on our current model in terms of users maintaining sessions with our
	/// service tier. In the event that sessions are missing, someone can drill into
	/// reports that have no in-memory representation.
	/// </summary>
	public class SessionCache : IReportStorageProvider, IReportJobStorageProvider, IScheduleStorageProvider
	{
		/// <summary>
		/// Key in ASP.NET session related to the report cache
		/// </summary>
		public const string SessionReportCacheKey = "Reporting.InMemoryCache";

		/// <summary>
		/// Track live session for cross referencing against HttpContext.Current being null.
		/// </summary>
		private Dictionary<string, HttpSessionState> _sessions = new Dictionary<string, HttpSessionState>();
		/// <summary>
		/// Single lock guarding both the session map and every per-session entry list, so lookups
		/// and list edits never interleave.
		/// </summary>
		private object _gate = new object();

		/// <summary>
		/// Singleton access of session cache
		/// </summary>
		public static SessionCache Instance
		{
			get { return _instance.Value; }
		}

		/// <summary>
		/// Called when a session starts to track the new session.
		/// It is only ever used for a new session.
		/// </summary>
		/// <param name="sender">Normally the async application state</param>
		/// <param name="arrrg"></param>
		public void SessionStart(object sender, EventArgs arrrg)
		{
			// Only the current session is recorded, keyed by its SessionID, so a later request
			// without session state can find it again by cookie.
			var session = HttpContext.Current.Session;
			if (session == null)
				return;
			lock (_gate)
				_sessions[session.SessionID] = session;
		}

		/// <summary>
		/// Called when a session ends to discard unreachable
		/// data structure. Since this may only ever refer to the given session, there is
		/// no need to inspect any running app pool entities.
		/// </summary>
		/// <param name="sender">Normally the async application state</param>
		/// <param name="arrrg"></param>
		public void SessionEnd(object sender, EventArgs arrrg)
		{
			// Session end can fire without a current HTTP context; in that case the map entry is
			// kept.
			var context = HttpContext.Current;
			if (context == null)
				return;
			var session = context.Session;
			if (session == null)
				return;

			lock (_gate)
			{
				if (_sessions.ContainsKey(session.SessionID))
					_sessions.Remove(session.SessionID);
			}
		}

		/// <summary>
		/// Get the active session
		/// </summary>
		private HttpSessionState SessionLocate()
		{
			var context = HttpContext.Current;
			if (context == null)
				return null;
			var session = context.Session;
			if (session != null)
				return session;
			// Fallback for callers with a context but no session state: the session is matched
			// through the ASP.NET session cookie value against sessions recorded at start.
			var cookie = context.Request.Cookies["ASP.NET_SessionId"];
			if (cookie != null)
			{
				lock (_gate)
				{
					if (_sessions.TryGetValue(cookie.Value, out session))
						return session;
				}
			}
			return null;
		}

		/// <summary>
		/// Delete the entries with the given id from the cache
		/// </summary>
		/// <param name="id"></param>
		public void Discard(Guid id)
		{
			// Removes every entry with this id, whether it holds a report, a job or schedules,
			// since all share one list.
			WithinCache(list =>
			{
				list.RemoveAll(x => x.CacheId == id);
				return null;
			});
		}

		/// <summary>
		/// Gets report entry from the session cache
		/// </summary>
		/// <param name="id">The key of the report to retrieve</param>
		/// <returns>Report or null when the session does not contain the report</returns>
		public Report Fetch(Guid id)
		{
			var entry = WithinCache(x => x.FirstOrDefault(y => y.CacheId == id));
			if (entry != null)
			{
				// Reading refreshes LastAccess; the entry is returned even when marked Dirty.
				entry.LastAccess = DateTime.Now;
				return entry.Config;
			}
			return null;
		}

		/// <summary>
		/// Some report components are intentionally restrictive around property access,
		/// but the code path for updating can run into invalid property errors. Blast
		/// the entire report structure so that the reader is required.
		/// </summary>
		/// <param name="id"></param>
		public void Dirty(Guid id)
		{
			// Returns null when no session is found, so marking an id that is absent or
			// sessionless does nothing.
			WithinCache(list =>
			{
				var entry = list.FirstOrDefault(x => x.CacheId == id);
				if (entry != null)
					entry.Dirty = true;
				return entry;
			});
		}

		/// <summary>
		/// Inserts the configuration in a session cache.
		/// </summary>
		/// <param name="data">The configuration to store</param>
		/// <returns>Identifier for the configuration</returns>
		public Guid Store(Report data)
		{
			return Store(Guid.Empty, data);
		}

		/// <summary>
		/// Inserts the configuration in a session cache.
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="data">The configuration to store</param>
		/// <returns>Identifier for the configuration</returns>
		public Guid Store(Guid guid, Report data)
		{
			var entry = new CacheEntry
			{
				CacheId = guid == Guid.Empty ? Guid.NewGuid() : guid,
				Config = data,
				LastAccess = DateTime.Now
			};
			var sessionEntry = WithinCache(list =>
			{
				// ResourceDalKey is one more than the current maximum in this session, so an empty
				// list gives 1 and keys 1, 2, 5 give 6. Removed keys are not reused unless they
				// were the maximum.
				entry.ResourceDalKey = (list.Max(x => (int?)x.ResourceDalKey) ?? 0) + 1;
				list.Add(entry);
				return entry;
			});
			// A null result means no session was located; a duplicate CacheId is not checked and
			// would add a second entry.
			if (sessionEntry == null)
				throw new NotSupportedException("No session exists to store this report");
			return sessionEntry.CacheId;
		}

		/// <summary>
		/// Filter the cache against known items
		/// </summary>
		/// <param name="fn">Filter function</param>
		/// <returns></returns>
		public IEnumerable<CacheEntry> Where(Func<CacheEntry, bool> fn)
		{
			// The solitary controller service can execute within the context of a
			// Web or Quartz job
			var session = SessionLocate();
			// Without a session the filter yields nothing rather than failing.
			if (session == null)
				return Enumerable.Empty<CacheEntry>();
			lock (_gate)
			{
				var list = session[SessionReportCacheKey] as List<CacheEntry>;
				if (list != null)
					return list.Where(x => fn(x)).ToArray();
				return Enumerable.Empty<CacheEntry>();
			}
		}

		/// <summary>
		/// Protect session key from misuse
		/// </summary>
		private CacheEntry WithinCache(Func<List<CacheEntry>, CacheEntry> fn)
		{
			// The solitary controller service can execute within the context of a
			// Web or Quartz job
			var session = SessionLocate();
			if (session == null)
				return null;
			lock (_gate)
			{
				// The list is created lazily on first write, so every session gets its own list
				// under SessionReportCacheKey.
				var list = session[SessionReportCacheKey] as List<CacheEntry>;
				if (list == null)
					session[SessionReportCacheKey] = list = new List<CacheEntry>();
				return fn(list);
			}
		}

		/// <summary>
		/// Lazy-loaded instance
		/// </summary>
		private static readonly Lazy<SessionCache> _instance = new Lazy<SessionCache>(() => new SessionCache());

		/// <summary>
		/// Something that you can cache in our session store.
		/// </summary>
		public class CacheEntry
		{
			/// <summary>
			/// Guid into this cache
			/// </summary>
			public Guid CacheId { get; set; }

			/// <summary>
			/// Cached copy is marked dirty. This happens when something causes the cache
			/// to become stale. Best example: exception is thrown due to Report containing
			/// disallowed property access. We want to allow the component to manipulate the
			/// report object, but when we are done, we want to ensure the very next access
			/// comes from the source.
			/// </summary>
			public bool Dirty { get; set; }

			/// <summary>
			/// Report configuration
			/// </summary>
			public Report Config { get; set; }

			/// <summary>
			/// Job to generate report
			/// </summary>
			public ReportJobConfiguration JobConfig { get; set; }

			/// <summary>
			/// Schedules keyed by an integer, each with its own list.
			/// </summary>
			public Dictionary<int, List<ISchedule>> SchedulesDict { get; set; }

			/// <summary>
			/// Time of last access
			/// </summary>
			public DateTime LastAccess { get; set; }

			/// <summary>
			/// Per-session sequence number assigned when the entry is added.
			/// </summary>
			public int ResourceDalKey { get; set; }
		}

		public Report GetReport(Guid reportGuid)
		{
			return Fetch(reportGuid);
		}

		public Guid SetReport(Report report)
		{
			Guid id = Store(report);
			return id;
		}

		public ReportJobConfiguration GetJob(Guid jobGuid)
		{
			var entry = WithinCache(x => x.FirstOrDefault(y => y.CacheId == jobGuid));
			if (entry != null)
			{
				entry.LastAccess = DateTime.Now;
				return entry.JobConfig;
			}
			return null;
		}

		public Guid SetJob(ReportJobConfiguration data, Guid guid)
		{
			// An existing entry with this id, even one holding a report, gets its JobConfig
			// replaced.
			var entry = WithinCache(x => x.FirstOrDefault(y => y.CacheId == guid));
			if (entry == null)
			{
				entry = new CacheEntry
				{
					CacheId = guid == Guid.Empty ? Guid.NewGuid() : guid,
					JobConfig = data,
					LastAccess = DateTime.Now
				};
				// Without a session the new entry is not stored and the check below throws.
				entry = WithinCache(list =>
				{
					entry.ResourceDalKey = (list.Max(x => (int?)x.ResourceDalKey) ?? 0) + 1;
					list.Add(entry);
					return entry;
				});
			}
			if (entry == null)
				throw new NotSupportedException("No session exists to store this job");
			entry.JobConfig = data;

			return entry.CacheId;
		}

		//SCHEDULES
		public Dictionary<int, List<ISchedule>> GetSchedule(Guid guid)
		{
			var entry = WithinCache(x => x.FirstOrDefault(y => y.CacheId == guid));
			if (entry != null)
			{
				entry.LastAccess = DateTime.Now;
				return entry.SchedulesDict;
			}
			return null;
		}

		public Guid SetSchedule(Dictionary<int, List<ISchedule>> schedules, Guid guid)
		{
			// Reuses any entry with this id and replaces only its schedule dictionary.
			CacheEntry entry = WithinCache(x => x.FirstOrDefault(y => y.CacheId == guid));
			if (entry == null)
			{
				CacheEntry newEntry = new CacheEntry
				{
					CacheId = guid == Guid.Empty ? Guid.NewGuid() : guid,
					SchedulesDict = schedules,
					LastAccess = DateTime.Now
				};
				CacheEntry newSchedule = WithinCache(list =>
				{
					newEntry.ResourceDalKey = (list.Max(x => (int?)x.ResourceDalKey) ?? 0) + 1;
					list.Add(newEntry);
					return newEntry;
				});
				if (newSchedule == null)
					throw new NotSupportedException("No session exists to store this schedule");
				return newSchedule.CacheId;
			}
			entry.SchedulesDict = schedules;
			return entry.CacheId;
		}

		//CONFIGURATIONS
		public void Update(Guid id, Report report)
		{
			var entry = WithinCache(x => x.FirstOrDefault(y => y.CacheId == id));
			// Item doesn't exits yet create new item
			if (entry == null)
			{
				// Store keeps the given id only when it is not Guid.Empty; with Guid.Empty a fresh
				// id is made and used for the reload.
				id = Store(id, report);
				// Need to load entry again for update config properties
				entry = WithinCache(x => x.FirstOrDefault(y => y.CacheId == id));
			}
			// Item already in cache update configuration of item
			entry.LastAccess = DateTime.Now;
			// Replaces the report while keeping the entry's job, schedules and ResourceDalKey.
			entry.Config = report;
		}
	}
}
