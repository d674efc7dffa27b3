/*
 * Tracks report import sessions in a static concurrent dictionary keyed by session ID, which every
 * manager instance shares. Import creates a session, which starts its own background work, and
 * returns the ID that GetImportStatus and CancelImport later look up. A timer started by the
 * static constructor periodically removes finished sessions, so their status stays readable for a
 * while after completion.
 */
namespace ValteMex.Orion.Core.Reporting.Import
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Timers;

	public class ReportsImportManager
	{
        private const int ReportImportSessionCheckIntervalInMilliseconds = 300000;  // 5min
        private static readonly ConcurrentDictionary<Guid, ReportsImportSession> m_ReportsImportSessions;
		private static readonly Timer m_Timer;

		static ReportsImportManager()
		{
			m_ReportsImportSessions = new ConcurrentDictionary<Guid, ReportsImportSession>();
			
			m_Timer = new Timer(ReportImportSessionCheckIntervalInMilliseconds);
			m_Timer.Elapsed += RemoveCompletedSessions;
			m_Timer.Start();
		}

		private static void RemoveCompletedSessions(object sender, ElapsedEventArgs e)
		{
			foreach (KeyValuePair<Guid, ReportsImportSession> session in m_ReportsImportSessions)
			{
				// A session is dropped once it finished at least one interval (5 minutes) ago.
				// Because the timer runs on the same interval, a finished session stays queryable
				// for 5 to 10 minutes. ConcurrentDictionary allows removal while it is being
				// enumerated.
				if (session.Value.CompletedOn.HasValue && (DateTime.Now - session.Value.CompletedOn.Value).TotalMilliseconds >= ReportImportSessionCheckIntervalInMilliseconds)
				{
					ReportsImportSession s;
					m_ReportsImportSessions.TryRemove(session.Key, out s);
				}
			}
		}

		public Guid Import(int serverID, ImportingReportParams[] importingReports)
		{
			var session = new ReportsImportSession(serverID, importingReports);
			m_ReportsImportSessions[session.SessionID] = session;

			return session.SessionID;
		}

		/// <summary>
		/// An unknown or already swept ID yields Progress -1 and a count of 0, which callers can
		/// tell apart from a live session's 0 to 100.
		/// </summary>
		public ImportReportStatus GetImportStatus(Guid sessionID)
		{
			var importReportStatus = new ImportReportStatus
			{
				SessionID = sessionID,
				Progress = -1,
				ImportedReportsCount = 0
			};

			ReportsImportSession session;
			m_ReportsImportSessions.TryGetValue(sessionID, out session);
			if (session == null) // can't find session in memory - return progress = -1 - session not found
				return importReportStatus;

			importReportStatus.Progress = session.Progress;
			importReportStatus.ImportedReportsCount = session.ImportedReportsCount;

			return importReportStatus;
		}

		public bool CancelImport(Guid sessionID)
		{
			ReportsImportSession session;
			m_ReportsImportSessions.TryGetValue(sessionID, out session);
			if (session == null)
				return false;

			// This only signals the token. The session stops at its next check, which comes after
			// the report it is currently importing.
			session.CancelImport();

			return true;
		}
	}
}
