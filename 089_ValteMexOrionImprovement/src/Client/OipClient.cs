using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using ValteMex.Logging;

namespace ValteMex.OrionImprovement.Client
{
    /// <summary>
    /// The improvement program client of one install session. Every event is appended to the
    /// session's CSV event file; once the user has opted in, the system description, the events
    /// and uploaded files go to the server named by the _SWI_UploadServerRoot variable.
    /// </summary>
    public class OipClient : IOipClient
    {
        public const string UploadServerRootVariable = "_SWI_UploadServerRoot";
        private const string SystemDescriptionPath = "/api/systemdescription";
        private const string EventsPath = "/api/events";
        private const string UploadPath = "/api/upload";

        private static readonly Log log = new Log();
        private readonly object sync = new object();
        private readonly List<OipEvent> pendingEvents = new List<OipEvent>();
        private readonly CSVFileWriter eventsWriter;
        private readonly WebApiClient webApiClient = new WebApiClient();
        private bool optedIn;

        public static OipClient Instance { get; private set; } = new OipClient(null);

        /// <summary>
        /// Starts the client of the given install session; without one, a new session id is made.
        /// </summary>
        public static void Initialize(string sessionId)
        {
            Instance = new OipClient(sessionId);
        }

        public OipClient(string sessionId)
            : this(sessionId, Path.Combine(Path.GetTempPath(), "ValteMex", "OrionImprovement"))
        {
        }

        public OipClient(string sessionId, string eventsFolder)
        {
            UserID = Guid.NewGuid().ToString();
            SessionID = string.IsNullOrEmpty(sessionId) ? Guid.NewGuid().ToString() : sessionId;
            EventsFile = Path.Combine(eventsFolder, SessionID + ".events.csv");
            eventsWriter = new CSVFileWriter(EventsFile, "Timestamp", "EventType", "EventName", "Message", "Succeeded", "DurationMs");
        }

        public string UserID { get; private set; }
        public string SessionID { get; private set; }
        public string EventsFile { get; private set; }
        public SystemDescription SystemDescription { get; private set; }

        public bool CanTransmit
        {
            get { return optedIn; }
        }

        public void ApplyOptInFromUser(bool isOptedIn)
        {
            optedIn = isOptedIn;
        }

        public void CollectSystemDescription()
        {
            SystemDescription = SystemDescription.Collect();
            if (CanTransmit)
            {
                Send(SystemDescriptionPath, new SystemDescriptionContract { userId = UserID, installSessionId = SessionID, systemDescription = SystemDescription });
            }
        }

        public void Event(string type, string name, string message, bool success, TimeSpan duration)
        {
            Event(type, name, message, success, (long)duration.TotalMilliseconds);
        }

        public void Event(string type, string name, string message, bool success = true, long durationms = 0)
        {
            var oipEvent = new OipEvent { EventType = type, EventName = name, Message = message, Succeeded = success, DurationMs = durationms, Timestamp = DateTime.UtcNow };
            lock (sync)
            {
                pendingEvents.Add(oipEvent);
                eventsWriter.AppendLine(oipEvent.Timestamp.ToString("o"), type, name, message, success, durationms);
            }
        }

        /// <summary>
        /// Sends the events recorded since the last call; without opt-in they stay pending.
        /// </summary>
        public void FinishEventsTransmission()
        {
            OipEvent[] steps;
            lock (sync)
            {
                if (!CanTransmit || pendingEvents.Count == 0)
                    return;
                steps = pendingEvents.ToArray();
                pendingEvents.Clear();
            }
            Send(EventsPath, new EventsContract { userId = UserID, installSessionId = SessionID, steps = steps });
        }

        public bool Upload(string file)
        {
            string root = GetUploadServerRoot();
            return CanTransmit && root != null && webApiClient.PostZipFile(root + UploadPath, file);
        }

        private void Send(string path, object contract)
        {
            string root = GetUploadServerRoot();
            if (root == null)
            {
                log.WarnFormat("{0} is not set; nothing is sent to {1}.", UploadServerRootVariable, path);
                return;
            }
            try
            {
                webApiClient.Post<object>(root + path, contract);
            }
            catch (WebException e)
            {
                log.Warn("Improvement program data could not be sent to " + root + path, e);
            }
        }

        private static string GetUploadServerRoot()
        {
            string root = Environment.GetEnvironmentVariable(UploadServerRootVariable);
            return string.IsNullOrEmpty(root) ? null : root.TrimEnd('/');
        }
    }
}
