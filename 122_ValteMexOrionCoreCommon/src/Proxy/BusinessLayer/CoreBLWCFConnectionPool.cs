/*
 * A lazily created process-wide singleton that maps a pool key to a stack of idle business-layer
 * channels. A lock on the map guards lookup, insertion and clearing. Callers push and pop on the
 * concurrent stacks outside that lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    class CoreBLWCFConnectionPool
    {
        private static readonly Lazy<CoreBLWCFConnectionPool> instance = new Lazy<CoreBLWCFConnectionPool>(
            () => new CoreBLWCFConnectionPool());
        public static CoreBLWCFConnectionPool Instance
        {
            get
            {
               return instance.Value;
            }
        }
        private Dictionary<string, ConcurrentStack<ICoreBusinessLayer>> keyPool = null;
        private CoreBLWCFConnectionPool()
        {
            this.keyPool = new Dictionary<string, ConcurrentStack<ICoreBusinessLayer>>();
        }
        internal ConcurrentStack<ICoreBusinessLayer> GetOrCreate(string key)
        {
            // Locking makes check-then-add atomic, so two threads asking for a new key receive the
            // same stack.
            lock (this.keyPool)
            {
                if (keyPool.ContainsKey(key))
                {
                    return this.keyPool[key];
                }
                var value = new ConcurrentStack<ICoreBusinessLayer>();
                this.keyPool.Add(key, value);
                return value;
            }
        }
        internal void Reset()
        {
            lock (this.keyPool)
            {
                // Later calls for any key get fresh empty stacks; stacks handed out earlier keep
                // their contents but are no longer reachable from here.
                this.keyPool.Clear();
            }
        }
    }
}
