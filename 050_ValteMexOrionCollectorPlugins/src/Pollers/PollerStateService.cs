/*
 * Keeps named poller state blobs across job runs in one job state store. Initialize loads the
 * previous run's XML, OpenRead serves those old values by key, OpenWrite collects new values in
 * memory, and Finalize writes back only the new values. Initialize must come first and Finalize
 * last. Keys not rewritten during the run disappear from the stored state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using ValteMex.JobEngine;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    internal class PollerStateService
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Renaming PD or P would make previously stored state unreadable.
        /// </summary>
        [DataContract(Name = "PD", Namespace = "")]
        private class PollerStateData
        {
            [DataMember(Name = "P")]
            public Dictionary<string, string> Properties = new Dictionary<string, string>();
        }

        private Dictionary<string, MemoryStream> newData = new Dictionary<string, MemoryStream>();
        private PollerStateData oldData;

        public void Initialize(IJobStateService engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            try
            {
                using (Stream rawStream = engine.OpenRead())
                {
                    // With no stored state, oldData stays null, and OpenRead then treats every key
                    // as missing.
                    if (rawStream == null)
                        return;

                    oldData = SerializationHelper.FromXmlString<PollerStateData>(rawStream, Enumerable.Empty<Type>());
                }
            }
            catch (Exception ex)
            {
                // A load failure is logged and swallowed, so the run continues as if no state
                // existed.
                log.Error("Failed to load poller state", ex);
            }
        }

        public void Finalize(IJobStateService engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            // When old state existed but nothing new was written, the store is cleared before the
            // empty state is written.
            if ((oldData != null) && (newData.Count == 0))
            {
                engine.Clear();
            }

            var data = new PollerStateData();
            foreach (var entry in newData)
            {
                // ToArray still works on a closed MemoryStream. The bytes are decoded as UTF-8, so
                // callers must write UTF-8 text.
                entry.Value.Close();
                data.Properties[entry.Key] = Encoding.UTF8.GetString(entry.Value.ToArray());
            }
            
            try
            {
                using (Stream rawStream = engine.OpenWrite())
                {
                    SerializationHelper.ToXmlStream(data, Enumerable.Empty<Type>(), false, rawStream);
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to store poller state", ex);
            }
        }

        public Stream OpenRead(string key)
        {
            if (oldData == null)
                return null;

            string value;
            if (!oldData.Properties.TryGetValue(key, out value))
                return null;

            return new MemoryStream(Encoding.UTF8.GetBytes(value));
        }

        public Stream OpenWrite(string key)
        {
            var result = new MemoryStream();
            // Opening the same key twice replaces the earlier stream, so only the last one is
            // stored.
            newData[key] = result;
            return result;
        }

        public void ClearState(string key)
        {
            newData.Remove(key);
            oldData?.Properties.Remove(key);
        }
    }
}
