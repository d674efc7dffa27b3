using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
    ///<summary>
    /// This class unables to queue and process (in queueing order) object of type T in same time with same K key.
    /// It means that
    /// if you have Queue Q and call twice Q.AddRsult(x, y)
    /// process function will be called twice, but second call will start after first call finish.
    /// For different key you can start simultaneously process.
    /// Main goal of this class is to have management layer between polling funtion in DiscoveryConfiguration
    /// and DiscoveryPlugin.
    ///</summary>
    public class ProcessQueue<K, T> where T: class
    {
        public delegate void ProcessFunction(K key, T result, bool check);

        private ProcessFunction _processfunction;
        //Inner Queue holding queue of type T for given key of type K.
        private Dictionary<K, List<T>> _queue = new Dictionary<K, List<T>>();
        
        //In case of maintance reasons is after passsing MaxQueueLength checking just ignored
        private int MaxQueueLength = 500;

        //Construction always take process function. Generally you cannot have process queue without a process function.
        public ProcessQueue(ProcessFunction pf)
        {
            _processfunction = pf;
        }

        /// <summary>
        /// Removes and returns the oldest waiting item for key. An empty list, or one longer than
        /// MaxQueueLength, drops the key and returns null, which discards any pending items. Throws
        /// if the key was never registered.
        /// </summary>
        private T GetByKey(K key)
        {
            //Initial value is in case of invalid keu type.
            T rt = null;

            lock (_queue)
            {
                if (_queue[key].Count > MaxQueueLength || _queue[key].Count == 0)
                {
                    _queue.Remove(key);
                    return rt;
                }

                //Moves element from bottom of one queue to result.
                rt = _queue[key][0];
                _queue[key].RemoveAt(0);

            }
            return rt;
        }

        ///<summary>
        /// Main register function for key of type K and result T. Return value to the ProcessQueue if queue for key exist
        /// it will return false, otherwise return true.
        ///</summary>
        public bool RegisterAndCheck(K key, T result, bool checkQueue)
        {
            if (!checkQueue)
                return true;

            // No matter if whole queue is empty or key was not registered yet - returned value needs to be initialized
            // otherwise it could be possible a job would not be considered job that should be run as it was added to
            // processQueue
            bool rt = true;

            lock (_queue)
            {

                rt = !_queue.ContainsKey(key);

                if (rt)
                    _queue.Add(key, new List<T>());
                else
                    _queue[key].Add(result);
            }

            return rt;
        }

        /// <summary>
        /// Runs queued results one by one on the calling thread with check=false, then removes the
        /// key once drained, letting the next RegisterAndCheck start a new run. Must only follow a
        /// RegisterAndCheck that returned true.
        /// </summary>
        public void UnRegister(K key, bool checkQueue)
        {
            if (!checkQueue)
                return;

            T rt = GetByKey(key);

            while (rt != null)
            {
                _processfunction(key, rt, false);
                rt = GetByKey(key);
            }
        }
    }
}
