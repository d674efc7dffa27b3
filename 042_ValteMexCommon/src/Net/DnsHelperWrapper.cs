/*
 * Resolves a host name, address string or IPAddress to an IPHostEntry on a dedicated background
 * thread, exposing the work through the Begin/End/Cancel asynchronous pattern. BeginGetHostEntry
 * wraps the target in a DnsAsync, which serves as both the returned handle and the state shared
 * with the worker thread running DoDnsQuery. The worker first tries Dns.GetHostEntry and falls
 * back to DnsHelper.BeginGetIPv4HostEntry when that yields nothing usable. Completion signals an
 * event and then runs the caller's callback. EndGetHostEntry blocks on that event, and
 * CancelGetHostEntry completes the handle early so the worker discards its result.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ValteMex.Common.Net
{
    // a set of DNS helper methods that provide IPv4/IPv6 awareness
    public static class DnsHelperWrapper
    {
        /// <summary>
        /// Runs entirely on the worker thread and blocks on each lookup in turn, so every lookup
        /// failure is swallowed and turned into completion with no host entry rather than an
        /// exception.
        /// </summary>
        private static void DoDnsQuery(object context)
        {
            DnsAsync dnsAsync = context as DnsAsync;
            if (dnsAsync == null)
            {
                throw new ArgumentException("context is null or not a DnsAsync object");
            }
            IPAddress ip = dnsAsync.Target as IPAddress;
            string hostnameOrIp = dnsAsync.Target as string;
            // A string that parses as an address is handled as a reverse lookup, with ip set and
            // the string cleared; otherwise TryParse leaves ip null and the string is resolved as
            // a host name.
            if (hostnameOrIp != null && IPAddress.TryParse(hostnameOrIp, out ip))
            {
                hostnameOrIp = null;
            }
            try
            {
                if (ip != null)
                {
                    dnsAsync.Handle = Dns.BeginGetHostEntry(ip, null, null);
                }
                else if (hostnameOrIp != null)
                {
                    dnsAsync.Handle = Dns.BeginGetHostEntry(hostnameOrIp, null, null);
                }
            }
            catch (Exception)
            {
            }
            // Handle stays null when Begin threw or the target was neither type, so the request
            // completes with a null HostEntry.
            if (dnsAsync.Handle == null)
            {
                dnsAsync.SetComplete();
            }
            else
            {
                // Cancel has already signalled and invoked the callback, so each cancellation
                // check returns without completing a second time.
                if (dnsAsync.IsCancelled)
                {
                    return;
                }
                IPHostEntry hostEntry = null;
                try
                {
                    hostEntry = Dns.EndGetHostEntry(dnsAsync.Handle);
                }
                catch (Exception)
                {
                }
                // Cleared so that the check further down can tell whether a fallback lookup was
                // actually started.
                dnsAsync.Handle = null;
                if (dnsAsync.IsCancelled)
                {
                    return;
                }
                // False means the first result is kept; true means the fallback runs. For example,
                // a host name resolving to one address has AddressList length 1, so the flag
                // becomes false and that entry is returned.
                bool hostEntryValid = true;
                if (hostEntry != null)
                {
                    if (ip != null)
                    {
                        if (!string.IsNullOrEmpty(hostEntry.HostName) && ip.ToString() != hostEntry.HostName)
                        {
                            hostEntryValid = false;
                        }
                    }
                    else if (hostEntry.AddressList != null && hostEntry.AddressList.Length > 0)
                    {
                        hostEntryValid = false;
                    }
                }
                if (!hostEntryValid)
                {
                    dnsAsync.HostEntry = hostEntry;
                    dnsAsync.SetComplete();
                }
                else
                {
                    if (ip != null)
                    {
                        // IPv6 addresses get no fallback, so Handle stays null and the request
                        // completes with no host entry.
                        if (ip.AddressFamily != AddressFamily.InterNetworkV6)
                        {
                            dnsAsync.Handle = DnsHelper.BeginGetIPv4HostEntry(ip, null, null);
                        }
                    }
                    else
                    {
                        dnsAsync.Handle = DnsHelper.BeginGetIPv4HostEntry(hostnameOrIp, null, null);
                    }
                    if (dnsAsync.Handle == null)
                    {
                        dnsAsync.SetComplete();
                    }
                    else
                    {
                        if (dnsAsync.IsCancelled)
                        {
                            return;
                        }
                        // A failed IPv4 lookup completes the request with no host entry.
                        try
                        {
                            dnsAsync.HostEntry = DnsHelper.EndGetIPv4HostEntry(dnsAsync.Handle);
                        }
                        catch (Exception)
                        {
                        }
                        dnsAsync.SetComplete();
                    }
                }
            }
        }
        /// <summary>
        /// Returns at once with a new handle; one thread is started per call.
        /// </summary>
        public static IAsyncResult BeginGetHostEntry(IPAddress ip, AsyncCallback callback, object asyncState)
        {
            if (ip == null)
            {
                throw new ArgumentNullException("ip");
            }
            DnsAsync async = new DnsAsync(ip, callback, asyncState);
            Thread thread = new Thread(new ParameterizedThreadStart(DoDnsQuery));
            thread.IsBackground = true;
            thread.Start(async);
            return async;
        }
        /// <summary>
        /// An empty string is rejected as well as null.
        /// </summary>
        public static IAsyncResult BeginGetHostEntry(string hostnameOrIp, AsyncCallback callback, object asyncState)
        {
            if (string.IsNullOrEmpty(hostnameOrIp))
            {
                throw new ArgumentNullException("hostnameOrIp");
            }
            DnsAsync async = new DnsAsync(hostnameOrIp, callback, asyncState);
            Thread thread = new Thread(new ParameterizedThreadStart(DoDnsQuery));
            thread.IsBackground = true;
            thread.Start(async);
            return async;
        }

        /// <summary>
        /// Blocks until completion and returns null after cancellation or when every lookup failed.
        /// </summary>
        public static IPHostEntry EndGetHostEntry(IAsyncResult handle)
        {
            DnsAsync async = handle as DnsAsync;
            if (async == null)
            {
                throw new ArgumentException("handle is null or nor a DnsAsync object");
            }
            async.AsyncWaitHandle.WaitOne();
            return !async.IsCancelled ? async.HostEntry : null;
        }

        /// <summary>
        /// Completes the handle immediately; the worker may still be blocked in a lookup but drops
        /// its result at the next cancellation check.
        /// </summary>
        public static void CancelGetHostEntry(IAsyncResult handle)
        {
            DnsAsync async = handle as DnsAsync;
            if (!(handle is DnsAsync))
            {
                throw new ArgumentException("handle is null or nor a DnsAsync object");
            }
            async.Cancel();
        }

        /// <summary>
        /// Written by the worker thread and read by the caller only after the completion event is
        /// set; the public members form the IAsyncResult view handed to callers.
        /// </summary>
        private class DnsAsync : IAsyncResult
        {
            private object _target;
            private object _asyncState;
            private IAsyncResult _handle;
            private bool _secondTry;
            private IPHostEntry _hostEntry;
            /// <summary>
            /// Manual-reset, so it stays signalled once set and every waiter and IsCompleted poll
            /// sees completion.
            /// </summary>
            private ManualResetEvent _completeEvent = new ManualResetEvent(false);
            private bool _cancelled;
            private AsyncCallback _callback;

            public object Target
            {
                get { return _target; }
                set { _target = value; }
            }

            internal AsyncCallback Callback
            {
                get { return _callback; }
            }

            internal bool IsCancelled
            {
                get { return _cancelled; }
            }

            internal void Cancel()
            {
                _cancelled = true;
                SetComplete();
            }

            internal DnsAsync(object target, AsyncCallback callback, object asyncState)
            {
                _target = target;
                _asyncState = asyncState;
                _callback = callback;                
            }

            internal IAsyncResult Handle
            {
                get
                {
                    return _handle;
                }
                set
                {
                    _handle = value;
                }
            }

            internal IPHostEntry HostEntry
            {
                get
                {
                    return _hostEntry;
                }
                set
                {
                    _hostEntry = value;
                }
            }

            internal bool SecondTry
            {
                get
                {
                    return _secondTry;
                }
                set
                {
                    _secondTry = value;
                }
            }

            public object AsyncState
            {
                get { return _asyncState; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return _completeEvent; }
            }

            public bool CompletedSynchronously
            {
                // Always false because the work runs on another thread.
                get { return false; }
            }

            public bool IsCompleted
            {
                get { return _completeEvent.WaitOne(0, false); }
            }

            /// <summary>
            /// The event is set before the callback runs, so a callback that calls EndGetHostEntry
            /// does not block.
            /// </summary>
            internal void SetComplete()
            {
                _completeEvent.Set();
                if (_callback != null)
                {
                    _callback.Invoke(this);
                }
            }
        }
    }
}
