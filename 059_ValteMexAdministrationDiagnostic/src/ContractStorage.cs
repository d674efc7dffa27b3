/*
 * Keeps diagnostics contracts in memory under newly generated Guid keys, so later calls can reach
 * a running contract by its key. One private lock guards the dictionary for every read and write.
 * Entries expire by age: each Add first rebuilds the dictionary without the entries whose Age has
 * reached the retention period. That period is one day unless the constructor is given another
 * span. Dispose disposes each stored contract that implements IDisposable and then empties the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;
using Logger = ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.DiagnosticsService
{
    public sealed class ContractStorage : IContractStorage, IDisposable
    {
        private static readonly TimeSpan retDefault = TimeSpan.FromDays(1);

        public ContractStorage(Func<Type, Logger.ILogger> loggerFactory)
            : this(loggerFactory, retDefault)
        {
        }

        public ContractStorage(Func<Type, Logger.ILogger> loggerFactory, TimeSpan retentionPeriod)
        {
            this.log = loggerFactory(GetType());
            this.retentionPeriod = retentionPeriod;
            this.storage = new Dictionary<Guid, ContractEntry>();
        }

        public Guid Add(ValteMex.Diagnostics.Contract.IDiagnosticsContract contract)
        {
            Require.NotNull(contract, "contract");

            // Expiry happens only here, so while no new runs start, old entries remain and Get
            // still finds them.
            this.CleanUp();
            var key = Guid.NewGuid();

            lock (this.storageLock)
            {
                this.storage.Add(key, new ContractEntry(contract));
            }

            return key;
        }

        public ContractEntry Get(Guid key)
        {
            Require.NotNull(key, "key");

            lock (this.storageLock)
            {
                ContractEntry result;

                if (!this.storage.TryGetValue(key, out result))
                {
                    this.log.Warn($"Execution ID '{key}' was not found in contract storage.");
                    // Callers get null for an unknown or expired key and must check for it.
                    return null;
                }

                return result;
            }
        }

        public void Remove(Guid key)
        {
            Require.NotNull(key, "key");

            lock (this.storageLock)
            {
                if (!this.storage.Remove(key))
                {
                    this.log.Warn($"Execution ID '{key}' was not found in contract storage.");
                }
            }
        }

        private void CleanUp()
        {
            lock (this.storageLock)
            {
                // The test is strictly less than the period. With the default one day, an entry 23
                // hours old is kept, while entries 25 hours old or exactly one day old are
                // dropped.
                storage = storage.Where(pair => pair.Value.Age < retentionPeriod)
                    .ToDictionary(pair => pair.Key, pair => pair.Value);
            }
        }

        public void Dispose()
        {
            foreach (var entry in storage?.Values)
            {
                (entry.Contract as IDisposable)?.Dispose();
            }

            this.storage?.Clear();
        }

        /// <summary>
        /// Guards only the dictionary and is separate from each ContractEntry.Lock, which
        /// DiagnosticsProxy holds around contract calls.
        /// </summary>
        private readonly object storageLock = new object();
        private readonly TimeSpan retentionPeriod;
        private readonly Logger.ILogger log;
        private Dictionary<Guid, ContractEntry> storage;
    }
}
