using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Data.Utility
{
    /// <summary>
    /// Facility that ensures that only one unique string instance in memory exists at a time.
    /// </summary>
    /// <remarks>
    /// <para>This class is intended for low-RAM deployments which are extremely sensitive to the amount of memory being used.</para>
    /// <para>Named after the CLR internal facility that performs the same function. It is NOT compatible with CLR interned strings.</para>
    /// </remarks>
    public static class StringTable
    {
        #region Internal constructs

        private static readonly Log log = new Log();

        /// <summary>A dictionary of lists, where the dictionary is indexed by string hash code and existing strings are kept as a list of weak references in each string hash bucket. The buckets are represented as <see cref="LinkedList{T}"/>: benchmarking shows that this performs the best for this use case.</summary>
        static readonly ConcurrentDictionary<int, LinkedList<WeakReference>> _strings = new ConcurrentDictionary<int, LinkedList<WeakReference>>();

        /// <summary>The last time <see cref="Scavenge"/> was entered. Accessed with <see cref="Interlocked"/>.</summary>
        static long _scavengeLastCallTimeTicks = DateTime.UtcNow.ToBinary();

        /// <summary>The period of time between scavenge attempts. Note that while scavenge has a built-in no-concurrency guarantee, <see cref="MaybeScavenge"/> will opportunistically spawn as many scavenge attempts as the concurrency that's happening to <see cref="StringTable.Get"/>, so <see cref="Scavenge"/> will often be started when it's still computing.</summary>
        static readonly TimeSpan _maybeScavengeMaxTimeInterval = TimeSpan.FromMinutes(10);

        #endregion

        #region Public interface

        /// <summary>
        /// If true, <see cref="Get"/> will - as advertised - ensure only one instance of every unique string exists. If false, <see cref="Get"/> will simply pass the input string through.
        /// </summary>
        /// <remarks>
        /// This setting allows us to turn the string table off on low-memory and catch 22 systems where we're not yet sure about the performance penalty. It might be completely OK, but we won't be sure until we do more performance analysis. The StringTable's biggest benefit is, after all, a perf savings when making SWQL queries for many entities, and when not doing lots of big queries, the penalty might not be as noticeable.
        /// </remarks>
        public static bool Enabled { get; set; }

        /// <summary>Get the interned (unique) string instance for your string.</summary>
        public static string Get(string input)
        {
            // When disabled, the input passes through untouched, with no hashing and no locking.
            if (!Enabled)
                return input;

            if (input == null)
                return null;

            // Empty input returns the shared String.Empty instance, so empty strings never reach
            // the table.
            if (input.Equals(string.Empty))
                return string.Empty;

            var hashCode = input.GetHashCode();
            // One bucket per hash code; distinct strings that collide share a list, so the loop
            // below still compares by value.
            var listForString = _strings.GetOrAdd(hashCode, _ => new LinkedList<WeakReference>());
            // The bucket list is not thread-safe, so every read or change happens under its lock.
            // Scavenge takes the same lock.
            lock (listForString)
            {
                for (var stringRef = listForString.First; stringRef != null;)
                {
                    // Next is read before a possible Remove, because a removed node no longer
                    // links into the list.
                    var currentStringRef = stringRef;
                    stringRef = stringRef.Next;
                    // A null Target means the earlier instance was collected; its node is dropped
                    // here so buckets do not fill with dead entries.
                    var existingString = currentStringRef.Value.Target as string;
                    if (existingString is null)
                        listForString.Remove(currentStringRef);
                    else if (input.Equals(existingString))
                        return existingString;
                }

                // The caller's own instance becomes the canonical one. It is held only weakly, so
                // it stays in the table only while something else keeps it alive.
                listForString.AddFirst(new WeakReference(input));
            }

            // Runs after the lock is released, so a scavenge never starts while this thread holds
            // a bucket lock.
            MaybeScavenge();

            return input;
        }

        static void MaybeScavenge()
        {
            // make atomic read attempt
            var lastMinuteTicks = Interlocked.Read(ref _scavengeLastCallTimeTicks);
            var lastMinuteTime = DateTime.FromBinary(lastMinuteTicks);
            var minuteNow = DateTime.UtcNow;
            var minuteNowTicks = minuteNow.ToBinary();
            // The timestamp advances only if the compare-exchange still sees the value read above.
            // Of several threads crossing the ten-minute mark together, one wins and the others
            // skip. Example: last call at 12:00 means a call at 12:09 does nothing and one at
            // 12:11 scavenges.
            if ((minuteNow.Subtract(_maybeScavengeMaxTimeInterval) > lastMinuteTime) && (lastMinuteTicks == Interlocked.CompareExchange(ref _scavengeLastCallTimeTicks, minuteNowTicks, lastMinuteTicks)))
            {
                Scavenge();
            }
        }

        internal static void Purge()
        {
            // Drops every bucket at once. Strings already returned stay valid, but later equal
            // inputs will no longer map to them.
            _strings.Clear();
        }

        /// <summary>Clean out old string references that no longer exist.</summary>
        public static void Scavenge()
        {
            // TryEnter makes an overlapping call return at once instead of queuing behind the
            // running scavenge.
            if (!Monitor.TryEnter(_scavengeMonitor))
            {
                log.DebugFormat("Not doing scavenge because another thread is current doing it.");
                return;
            }

            try
            {
                int maxListLen = 0, liveEntries = 0, scavenged = 0, dictionaryRemoved = 0;
                var sw = Stopwatch.StartNew();
                foreach (var bucket in _strings)
                {
                    var list = bucket.Value;
                    // Takes the same bucket lock as Get, so nodes cannot be added or removed while
                    // this list is walked.
                    lock (list)
                    {
                        maxListLen = Math.Max(maxListLen, list.Count);
                        for (var node = list.First; node != null;)
                            if (!node.Value.IsAlive)
                            {
                                var killNode = node;
                                node = node.Next;
                                list.Remove(killNode);
                                ++scavenged;
                            }
                            else
                            {
                                node = node.Next;
                                ++liveEntries;
                            }

                        if (list.Count == 0)
                        {
                            // Removal happens while this list's lock is held. A Get that obtained
                            // this list beforehand may still add to it after the key is gone, and
                            // that entry is then unreachable through the dictionary.
                            _strings.TryRemove(bucket.Key, out var _);
                            ++dictionaryRemoved;
                        }
                    }
                }

                sw.Stop();
                log.DebugFormat("Scavenge removed {0} list nodes and {1} dictionary nodes in {2} ms. Total live entries = {3}. Max list length was {4}.",
                    scavenged,
                    dictionaryRemoved,
                    sw.ElapsedMilliseconds,
                    liveEntries,
                    maxListLen
                );
            }
            finally
            {
                // Released in finally so an exception during the walk does not block every later
                // scavenge.
                Monitor.Exit(_scavengeMonitor);
            }
        }

        static readonly object _scavengeMonitor = new object();

        #endregion
    }
}
