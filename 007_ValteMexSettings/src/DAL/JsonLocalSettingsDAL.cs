/*
 * Persists a flat string-to-string settings map as a single JSON file and, when asked, reports
 * edits made to that file. Load, Save and GetFileLastWriteTime catch their exceptions and trace
 * them. They then fall back to an empty map, a no-op, or a default DateTime. With watching
 * enabled, a FileSystemWatcher restarts a one-shot timer on each file event. A burst of events
 * therefore yields a single Changed event once the file has been quiet for a second. Changed is
 * raised from the timer callback on a thread-pool thread, not on the caller's thread.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace ValteMex.Settings.DAL
{
    /// <summary>
    /// Reads and writes settings.json under the common application data folder, e.g.
    /// C:\ProgramData\ValteMex\settings.json on Windows.
    /// </summary>
    public class JsonLocalSettingsDAL : ILocalSettingsDAL
    {
        private static readonly TimeSpan _quietPeriod = TimeSpan.FromSeconds(1);
        /// <summary>
        /// A period of -1 ms is Timeout.Infinite, so Timer.Change arms the timer to fire once per
        /// restart instead of repeating.
        /// </summary>
        private static readonly TimeSpan _noPeriodicSignaling = TimeSpan.FromMilliseconds(-1);
        private FileSystemWatcher? _watcher;
        /// <summary>
        /// Assigned only by Watch; for non-watching instances it stays null, and the watcher
        /// handler that uses it is never attached.
        /// </summary>
        private Timer _timer = null!;
        private readonly string _directory;
        private readonly string _path;
        private readonly string _file = "settings.json";

        public JsonLocalSettingsDAL()
            : this(false)
        {
        }

        /// <summary>
        /// Resolves a fixed subfolder of the machine-wide common application data path.
        /// </summary>
        internal JsonLocalSettingsDAL(bool watch)
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "ValteMex"), watch)
        {
        }

        internal JsonLocalSettingsDAL(string directory, bool watch)
        {
            _directory = directory;
            _path = Path.Combine(_directory, _file);

            if (watch)
            {
                Watch();
            }
        }

        public Dictionary<string, string> Load()
        {
            try
            {
                // A missing or unreadable file and invalid JSON end in the catch. A document that
                // is literally null ends in the ?? fallback. In each case the caller gets an empty
                // map instead of an exception.
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Failed to load {0}. Exception: {1}", _path, e);
                return new Dictionary<string, string>();
            }
        }

        public void Save(Dictionary<string, string> settings)
        {
            try
            {
                var text = JsonConvert.SerializeObject(settings);

                // Skipping identical content leaves the file untouched, so the watcher does not
                // fire and unchanged settings cause no reload round trip.
                if (File.Exists(_path) && File.ReadAllText(_path).Equals(text))
                {
                    return;
                }

                // The directory must already exist; otherwise the write throws, and the error is
                // only traced.
                File.WriteAllText(_path, text, Encoding.UTF8);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Failed to save {0}. Exception: {1}", _path, e);
            }
        }

        public DateTime GetFileLastWriteTime()
        {
            try
            {
                // Result is UTC; for a missing file the framework returns a placeholder time
                // rather than throwing, so default is returned only for other errors.
                return File.GetLastWriteTimeUtc(_path);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Failed to get last write time for {0}. Exception: {1}", _path, e);
                return default;
            }
        }


        /// <summary>
        /// If creating the watcher fails, the error is traced and the timer is still created, so
        /// the instance works but never raises Changed.
        /// </summary>
        private void Watch()
        {
            try
            {
                _watcher = new FileSystemWatcher(_directory, _file) { EnableRaisingEvents = true };
                _watcher.Changed += WatcherOnChanged;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Failed to watch {0}. Exception: {1}", _path, e);
            }

            _timer = new Timer(TimerExpired);
        }

        private void TimerExpired(object state)
        {
            OnChanged();
        }

        private void WatcherOnChanged(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            // we may receive multiple events in a row for single time file modification
            // each event restarts a 1 sec quiet period, this will give file some time to settle before reading it again
            _timer.Change(_quietPeriod, _noPeriodicSignaling);
        }

        public event EventHandler Changed;

        /// <summary>
        /// Invoked from the timer thread, so subscribers run concurrently with other callers of
        /// this object.
        /// </summary>
        protected virtual void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
