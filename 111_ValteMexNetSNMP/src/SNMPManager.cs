/*
 * Sends SNMP requests through a replaceable socket and matches replies and timeouts back to them
 * on one background manager thread. InternalQuery prepares a request, and SendRequest gives it a
 * 16-bit request ID, registers it in colRequests and sends the packet. The socket callback
 * OnRecvData and the timer callback OnTimeout only enqueue CResponse items and signal
 * msgsWaitingEvent. ManagerThread drains that queue, takes the matching request out of the map and
 * routes it to HandleRecv or HandleTimeout, which retry, continue a walk or v3 discovery, or
 * finish through DoReply. Synchronous callers block in InternalQuery until they are released,
 * cancelled or timed out, while Cancel, the socket recycling timers and Dispose reset the shared
 * collections and socket under the lock on the manager instance.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Common.Utility;
using ValteMex.Net.SNMP;
namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Most state is guarded by lock(this), and each collection is also locked on itself; code that
    /// takes both, such as SendRequest, OnTimeout, CleanCollections and ShutdownSocket, takes
    /// lock(this) first.
    /// </summary>
    public class SNMPManager : ISnmpManager, IDisposable
    {
        #region members
        /// <summary>
        /// Signalled only by DoDispose; ManagerThread watches it at wait index 0 and leaves its
        /// loop when it fires.
        /// </summary>
        private ManualResetEvent quitEvent;
        /// <summary>
        /// Set whenever a CResponse is enqueued; ManagerThread resets it before draining, so an
        /// item queued during a drain sets it again and causes another pass.
        /// </summary>
        private ManualResetEvent msgsWaitingEvent;
        /// <summary>
        /// Shared by every request sent since the last Cancel: each request and async timeout keeps
        /// the instance that was current when it was sent, and Cancel signals that instance and
        /// swaps in a new one so later requests start uncancelled.
        /// </summary>
        private ManualResetEvent cancelEvent;
        /// <summary>
        /// Template whose Request is copied and then overlaid with the caller's fields when a query
        /// passes useDefaultInfo; the copy is taken under a lock on this object.
        /// </summary>
        private SNMPRequest defaultInfo = null;
        private Thread managerThread;
        /// <summary>
        /// Hand-off from the socket and timer threads to ManagerThread, holding raw replies and
        /// timeout markers; always accessed under a lock on the queue itself.
        /// </summary>
        private Queue<CResponse> eventQueue;
        private readonly ISNMPSocketFactory socketFactory;
        private ISNMPSocket socket;
        /// <summary>
        /// Queries not yet answered: raised in InternalQuery and for each extra walk step, lowered
        /// in DoReply or after a failed send, and set to zero by Cancel.
        /// </summary>
        private int outstandingQueries = 0;
        /// <summary>
        /// Pending non-trap requests keyed by the wire request ID; ManagerThread removes an entry
        /// before handling it, so a reply and a timeout for the same ID are never both processed.
        /// </summary>
        private Dictionary<uint, Request> colRequests = null;
        /// <summary>
        /// Async timeout timers keyed by request ID; OnTimeout treats a missing key as a timeout
        /// that has already been finished.
        /// </summary>
        private Dictionary<uint, TimeoutData> colTimeouts = null;
        /// <summary>
        /// Finished synchronous v3 requests whose final transaction ID differs from the original,
        /// keyed by OriginalTransID so the caller waiting in InternalQuery can collect the last
        /// request.
        /// </summary>
        private Dictionary<uint, Request> colV3Multis = null;
        /// <summary>
        /// Kept in the range 1..65535 by GetNewRequestID and seeded from two random bytes.
        /// </summary>
        private uint requestIDCounter = 0;
        /// <summary>
        /// Single-shot timer that runs ShutdownSocket; it is re-armed each time a socket is
        /// initialised or a recycle is skipped.
        /// </summary>
        private System.Threading.Timer socketRecyclingTimer;
        /// <summary>
        /// Ticks every second to dispose retired sockets whose keep-alive time has run out; it
        /// exists only when the keep-alive period was nonzero.
        /// </summary>
        private System.Threading.Timer socketKeepAliveTimer;
        private TimeSpan socketRecyclingPeriod;
        private TimeSpan socketKeepAlivePeriod;
        /// <summary>
        /// Read once at construction; when true, ShutdownSocket replaces the socket even if no
        /// timeout has been seen.
        /// </summary>
        private bool socketRecyclingForce;
        /// <summary>
        /// Retired sockets waiting for disposal, in the order they were retired, each with its
        /// expiry time.
        /// </summary>
        private readonly Queue<OrphanSocket> orphanSockets;
        /// <summary>
        /// Runs RefreshSocketRecycling every minute, so registry changes to the intervals take
        /// effect while the manager runs.
        /// </summary>
        private System.Threading.Timer refreshSocketSettingTimer;
        /// <summary>
        /// Set by HandleTimeout and cleared by ShutdownSocket; a recycle happens only when a
        /// timeout was seen since the previous one, unless forcing is configured.
        /// </summary>
        private bool timeoutOccurred;
        private bool disposed = false;
        #endregion
        #region public Constructors
        public SNMPManager()
            : this(new SNMPSocketFactory())
        {
        }
        /// <summary>
        /// Creates the first socket without initialising it; SendRequest calls Init on it as soon
        /// as it reports not ready. This overload lets a different socket factory be supplied.
        /// </summary>
        internal SNMPManager(ISNMPSocketFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            this.socketFactory = factory;
            this.defaultInfo = new SNMPRequest();

            this.socket = factory.CreateSocket();
            this.quitEvent = new ManualResetEvent(false);
            this.cancelEvent = new ManualResetEvent(false);
            this.msgsWaitingEvent = new ManualResetEvent(false);

            this.colRequests = new Dictionary<uint, Request>();
            this.colTimeouts = new Dictionary<uint, TimeoutData>();
            this.colV3Multis = new Dictionary<uint, Request>();

            ByteBuffer outBuffer;
            // The two random bytes are read as an unsigned 16-bit value, giving a seed of
            // 0..65535; if RNG reports failure the counter starts at 0, so the first ID handed out
            // is 1.
            bool result = SNMPEncryption.RNG(out outBuffer, 2);
            if (result)
            {
                this.requestIDCounter = BitConverter.ToUInt16(outBuffer.GetBuffer(), 0);
            }
            else
            {
                this.requestIDCounter = 0;
            }

            this.eventQueue = new Queue<CResponse>();
            this.orphanSockets = new Queue<OrphanSocket>();

            // Called directly once, so the intervals and the recycling timers exist before any
            // request is sent; the recurring timer then first fires after one minute.
            this.RefreshSocketRecycling(null);
            this.refreshSocketSettingTimer = new System.Threading.Timer(this.RefreshSocketRecycling, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
            this.socketRecyclingForce = GetConfiguration("SNMP_SocketRecyclingForce", "False").Equals("True", StringComparison.OrdinalIgnoreCase);
        }
        #endregion public Constructors

        /// <summary>
        /// Overwrites the counter under the same lock GetNewRequestID uses; the next ID handed out
        /// is value plus one, or 1 when value is 65535.
        /// </summary>
        internal void SetRequestID(UInt32 value)
        {
            lock (this)
            {
                this.requestIDCounter = value;
            }
        }

        #region destructors

        /// <summary>
        /// Passes false, so DoDispose only marks the object disposed and releases nothing.
        /// </summary>
        ~SNMPManager()
        {
            DoDispose(false);
        }

        #endregion destructors

        #region Timeout
        //we can cancel within the TimerCallback
        internal static void OnTimeout(object control)
        {
            // Timer callback for async requests, also called directly by CleanCollections. It runs
            // under the manager lock, so it cannot interleave with SendRequest or Cancel.
            bool expired = false;
            bool cancelled = false;
            TimeoutData data = (TimeoutData)control;
            SNMPManager mgr = data.control;

            lock (mgr)
            {
                // A missing key means this timeout was already finished or dropped by
                // CleanCollections, so a later firing does nothing.
                if (mgr.colTimeouts == null || !mgr.colTimeouts.ContainsKey(data.xid))
                {
                    //we've already been through here
                    return;
                }

                // Tests the cancel event captured when the request was sent, so a Cancel that has
                // since replaced the manager's event is still seen.
                cancelled = data.cancelEvent.WaitOne(0, false);
                if (!cancelled)
                {
                    //it's possible that we get an early trigger on .NET because 
                    // we can't use a longer time period due to restrictions on the timer class
                    TimeSpan remainingWait = data.endTime.Subtract(DateTime.Now);
                    // The timer is armed for at most 500 ms at a time and re-armed until endTime
                    // passes. Example: a 1200 ms timeout fires at 500, re-arms for 500 with about
                    // 700 left, then for about 200, and only the next firing finds the remaining
                    // time at or below zero.
                    expired = remainingWait.TotalMilliseconds <= 0;
                    if (!expired)
                    {
                        data.timer.Change((int)Math.Min(remainingWait.TotalMilliseconds, 500), -1);
                        data = null;
                        return;
                    }
                }

                // The entry is removed before anything is queued, so any later firing takes the
                // early return above.
                lock (mgr.colTimeouts)
                {
                    mgr.colTimeouts.Remove(data.xid);
                }

                //we only want response messages of timeout if the event fired
                if (cancelled)
                {
                    data.Dispose();
                    data = null;
                    return;
                }

                // A timeout marker carries only the request ID; ManagerThread matches it against
                // colRequests just as it does a real reply.
                CResponse resp = new CResponse();
                resp.IsTimeout = true;
                resp.RequestID = data.xid;

                lock (mgr.eventQueue)
                {
                    mgr.eventQueue.Enqueue(resp);
                }
                mgr.msgsWaitingEvent.Set();

                data.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Body of the single background thread started by SendRequest; all reply, retry and
        /// timeout handling happens here, one queued item at a time.
        /// </summary>
        internal static void ManagerThread(object mgrObject)
        {
            if (mgrObject == null)
            {
                throw new ArgumentNullException();
            }

            SNMPManager mgr = (SNMPManager)mgrObject;

            WaitHandle[] waitHandles = new WaitHandle[2];
            waitHandles[0] = mgr.quitEvent;
            waitHandles[1] = mgr.msgsWaitingEvent;

            bool keepGoing = true;
            while (keepGoing)
            {
                //returns the index into the array of the event that triggered
                int evt = WaitHandle.WaitAny(waitHandles, -1, false);

                // WaitAny reports the lowest signalled index, so once quitEvent is set the thread
                // leaves even while messages are still waiting.
                switch (evt)
                {
                    case 1:
                        CResponse resp;
                        uint requestID;
                        Request req;
                        // The reset comes before the drain rather than after it, so a Set that
                        // arrives while items are processed is not lost and the loop wakes again.
                        mgr.msgsWaitingEvent.Reset();
                        //if we woke up here, it's because we received a response
                        // or timeout, check it out
                        while (mgr.eventQueue != null)
                        {
                            // Only the dequeue happens under the queue lock; processing runs
                            // outside it so the socket and timers can keep enqueuing. The outer
                            // null test stops the loop once DoDispose has dropped the queue.
                            lock (mgr.eventQueue)
                            {
                                if (mgr.eventQueue.Count == 0) break;
                                resp = mgr.eventQueue.Dequeue();
                            }
                            if (resp != null)
                            {
                          
                                try
                                {
                                    //get the RequestId
                                    if (!resp.IsTimeout)
                                    {
                                        // Replies are matched by the request ID read from the raw
                                        // packet, while timeout markers carry the ID directly.
                                        requestID = SNMPUtility.GetRequestIDFromRawPacket(resp.data);
                                    }
                                    else
                                    {
                                        requestID = resp.RequestID;
                                    }

                                    if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose) || SNMPLog.IsLogEnabled(LoggingLevel.Manager))
                                    {
                                        SNMPLog.LogMessage(new string[] { LoggingLevel.Verbose, LoggingLevel.Manager }, string.Format("ManagerThread: got Event for ID: {0:x}", requestID));
                                    }

                                    req = null;
                                    // Taking the request out of the map makes this the only
                                    // handler for it; a reply arriving after its timeout, or a
                                    // duplicate reply, finds nothing and is only logged.
                                    lock (mgr.colRequests)
                                    {
                                        if (mgr.colRequests.TryGetValue(requestID, out req))
                                        {
                                            mgr.colRequests.Remove(requestID);
                                        }
                                    }
                                    if (req != null)
                                    {
                                        //track the timestamp
                                        req.TimeStamp = resp.TimeStamp;
                                        if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose) || SNMPLog.IsLogEnabled(LoggingLevel.Manager))
                                        {
                                            SNMPLog.LogMessage(new string[] { LoggingLevel.Verbose, LoggingLevel.Manager }, string.Format("ManagerThread: got Request for ID: {0:x} from collection", requestID));
                                        }
                                        //if we got a raw packet then do recv,
                                        // else just timeout
                                        if (!resp.IsTimeout)
                                        {
                                            req.Buffer = resp.data;
                                            resp.data = null; // transferring ownership of this buffer
                                                // to the request itself

                                            //handle the receive                 
                                            if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose) || SNMPLog.IsLogEnabled(LoggingLevel.Manager))
                                            {
                                                SNMPLog.LogMessage(new string[] { LoggingLevel.Verbose, LoggingLevel.Manager }, string.Format("ManagerThread: Calling HandleRecv for ID: {0:x}", requestID));
                                            }
                                            HandleRecv(req, mgr);
                                        }
                                        else
                                        {
                                            if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose) || SNMPLog.IsLogEnabled(LoggingLevel.Manager))
                                            {
                                                SNMPLog.LogMessage(new string[] { LoggingLevel.Verbose, LoggingLevel.Manager }, string.Format("ManagerThread: Calling HandleTimeout for ID: {0:x}", requestID));
                                            }
                                            HandleTimeout(req, mgr);
                                        }
                                    }
                                    else
                                    {
                                        if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose) || SNMPLog.IsLogEnabled(LoggingLevel.Manager))
                                        {
                                            SNMPLog.LogMessage(new string[] { LoggingLevel.Verbose, LoggingLevel.Manager }, string.Format("ManagerThread: unable to get request for ID: {0:x} from collection (might have been retrieved already).", requestID));
                                        }
                                    }

                                }
                                finally
                                {
                                    // A timeout marker may have been queued by a synchronous
                                    // caller blocked in Monitor.Wait on it; pulsing in finally
                                    // wakes that caller even when handling throws or no request
                                    // was found.
                                    if (resp.IsTimeout)
                                    {
                                        lock (resp)
                                        {
                                            Monitor.Pulse(resp);
                                        }
                                    }
                                }
                                resp = null;
                            }
                        }
                        break;
                    case 0:
                        keepGoing = false;
                        break;
                    default:
                        if (SNMPLog.IsLogEnabled(LoggingLevel.Error))
                        {
                            SNMPLog.LogMessage(LoggingLevel.Error, "ManagerThread received and unexpected result from WaitHandle.WaitAny");
                        }
                        keepGoing = false;
                        break;
                }
            }

        }

        #region zzz
        /// <summary>
        /// Same as passing releaseSyncCall as true.
        /// </summary>
        internal static void DoReply(Request req, SNMPManager mgr)
        {
            DoReply(req, mgr, true);
        }

        /// <summary>
        /// Notifies the request's callbacks with a response wrapping a copy of the request, calling
        /// the reply interface before the delegate. Exceptions from either are logged and swallowed
        /// so ManagerThread keeps running. The finally block lowers the outstanding count by one
        /// when it is positive and, unless releaseSyncCall is false, releases a synchronous caller.
        /// </summary>
        internal static void DoReply(Request req, SNMPManager mgr, bool releaseSyncCall)
        {
            if (req != null && mgr != null)
            {
                try
                {

                    try
                    {
                        if (req.ReplyDelegate != null || req.ReplyInterface != null)
                        {
                            SNMPResponse response = new SNMPResponse();
                            response.SetInnerRequest(new Request(req));
                            if (req.ReplyInterface != null)
                            {
                                req.ReplyInterface.OnSNMPReply(response);
                            }
                            if (req.ReplyDelegate != null)
                            {
                                req.ReplyDelegate(response);
                            }
                        }
                        // For a synchronous v3 request whose transaction ID differs from the
                        // original, the finished request is parked under OriginalTransID for
                        // InternalQuery to collect once it wakes; Dictionary.Add throws on a
                        // duplicate key, which the catch below logs.
                        if (req.Version == 3 && !req.Async && req.TransID != req.OriginalTransID)
                        {
                            lock (mgr.colV3Multis)
                            {
                                mgr.colV3Multis.Add(req.OriginalTransID, req);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        if (SNMPLog.IsLogEnabled(LoggingLevel.Error) || SNMPLog.IsLogEnabled(LoggingLevel.Recv))
                        {
                            SNMPLog.LogMessage(new string[] { LoggingLevel.Error, LoggingLevel.Recv }, "Exception caught in DoReply() \r\n" + exc.ToString());
                        }
                    }
                }
                finally
                {
                    if (mgr.outstandingQueries > 0)
                    {
                        Interlocked.Decrement(ref mgr.outstandingQueries);
                    }

                    if (releaseSyncCall)
                    {
                        req.ReleaseSyncCall();
                    }
                }
            }
        }

        #endregion zzzz

        #region requestHandle
        /// <summary>
        /// Records that a timeout happened, which lets the next socket recycle go ahead, and drops
        /// a cancelled request without a reply. Otherwise the request is resent while Retries is
        /// nonzero, each time with a timeout 1.5 times longer, so 2000 ms becomes 3000 and then
        /// 4500. SendRequest gives each resend a new request ID, so the old ID no longer matches
        /// anything. With no retries left the request is replied with error 31040 unless it was
        /// cancelled meanwhile.
        /// </summary>
        internal static void HandleTimeout(Request req, SNMPManager mgr)
        {
            if (req != null && mgr != null)
            {
                mgr.timeoutOccurred = true;
                bool async = req.Async;
                
                if (req.CancelEvent.WaitOne(0, false))
                {
                    return; //cancelled - just let it go... nobody cares anymore
                }

                if (req.Retries != 0)
                {
                    //adjust and retry
                    PerfCounters.Instance.IncrementRetriedCount();
                    req.Retries--;
                    //increase the timeout with each resend
                    req.Timeout = (int)(req.Timeout * 1.5);
                    if (!mgr.SendRequest(ref req))
                    {
                        if (SNMPLog.IsLogEnabled(LoggingLevel.Error) || SNMPLog.IsLogEnabled(LoggingLevel.Recv))
                        {
                            SNMPLog.LogMessage(new string[] { LoggingLevel.Error, LoggingLevel.Recv }, "HandleRecv() unable to send request - Firing reply with error");
                        }

                        if (!req.CancelEvent.WaitOne(0, false))
                        {
                            DoReply(req, mgr);
                        }
                    }
                }
                else
                {
                    //done, fire error
                    req.Error = 31040;
                    if (!req.CancelEvent.WaitOne(0, false))
                    {
                        DoReply(req, mgr);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the request's duration clock, decodes the reply with the v3 or the non-v3 decoder,
        /// and then takes one of four paths: continue v3 discovery, send the user's held-back
        /// varbinds once discovery is complete, continue a walk, or reply. A failed decode replies
        /// straight away.
        /// </summary>
        internal static void HandleRecv(Request req, SNMPManager mgr)
        {
            bool v3 = false;
            bool result = false;
            bool reportedError = false;

            req.Duration.Stop();

            //determine actual Version - decoder needs to know what to expect
            if (req.Version == 3)
            {
                v3 = true;
            }

            //parse what we got
            if (!v3)
            {
                result = req.Decode();
            }
            else
            {
                result = req.DecodeV3();
            }
            if (!result)
            {
                DoReply(req, mgr);
                return;
            }

            //did the other side report an error
            reportedError = req.PDU.ErrorStatus.NumberValue != 0.0M;
            // An error status from the agent is stored as 31000 plus the status, so status 2
            // becomes error 31002; handling still continues, and a walk treats any such error as
            // its end.
            if (reportedError)
            {
                req.Error = (UInt32)(31000M + req.PDU.ErrorStatus.NumberValue);
            }

            //if we need to cancel, return (somebody else fixed it already)
            if (req.CancelEvent.WaitOne(0, false))
            {
                // A cancelled request is dropped here after decoding, with no reply and no
                // lowering of the outstanding count; Cancel resets that count itself.
                return;
            }

            //special handling/check for V3 discovery going on
            if (v3 && req.Session.State == SNMPv3SessionState.Init2)
            {
                // With the session in Init2, a copy of the request is sent as a Get with no
                // varbinds and cleared error values. If that send fails the session is marked
                // DiscoveryFailed and the copy is replied.
                Request newReq = new Request(req);
                newReq.PDU.Type = SNMPPDUType.Get;
                //we need to clean out all requests
                newReq.PDU.ClearVarBinds();
                newReq.PDU.InitErrorVals();
                if (!mgr.SendRequest(ref newReq))
                {
                    req.Session.State = SNMPv3SessionState.DiscoveryFailed;
                    DoReply(newReq, mgr);
                }
            }
            //or complete the user's request if discovery is just completed 
            else if (v3 && req.Session.State == SNMPv3SessionState.DiscoveryComplete
                    && req.PendingVarBinds != null && req.PendingVarBinds.Count > 0
                    && !reportedError)//don't resend if errors were present
            {
                // Discovery is complete and InternalQuery held varbinds back: a copy gets those
                // varbinds, the original query type and a rebuilt request byte, and goes out as
                // the real query. The original request is not replied here; the copy is the one
                // later replied.
                Request newReq = new Request(req);
                for (int i = 0; i < newReq.PendingVarBinds.Count; i++)
                {
                    newReq.PDU.VarBinds.Add(newReq.PendingVarBinds[i]);
                }
                newReq.PendingVarBinds.Clear();
                newReq.AppReqType = req.PendingRequestType;
                newReq.SetRequestByte();
                newReq.PDU.InitErrorVals();
                if (!mgr.SendRequest(ref newReq))
                {
                    req.Session.State = SNMPv3SessionState.DiscoveryFailed;
                    DoReply(newReq, mgr);
                }
            }
            //if we are walking and there was no error
            else if (req.AppReqType == SNMPQueryType.Walk)
            {
                //get the last oid
                string lastOid = req.PDU.GetFirstVarBindObjectString();
                // The walk ends on an agent error or when the returned OID no longer contains the
                // walk root as a substring. Example: walking 1.3.6.1.2.1.1 and getting
                // 1.3.6.1.2.1.2.1.0 back ends the walk.
                req.WalkComplete = reportedError || !lastOid.Contains(req.WalkOID);

                // WalkCancel is cleared before the reply so a callback can set it to stop the
                // walk, and DoReply is told not to release a synchronous caller because more rows
                // may follow.
                req.WalkCancel = false;
                //do the reply up here because we might change the lastOid from the user
                DoReply(req, mgr, false);
                if (req.WalkCancel || req.WalkComplete)
                {
                    req.ReleaseSyncCall();
                    return;
                }
                // the walk goes on, so this query is still outstanding
                Interlocked.Increment(ref mgr.outstandingQueries);

                // The next step is a GetNext from the last OID returned, sent as a new copy with
                // its own request ID. If the send fails the walk is marked complete and replied,
                // which also releases a synchronous caller.
                Request newReq = new Request(req);
                newReq.PDU.ClearVarBinds();
                newReq.PDU.AddRequestOIDToVarBindChain(lastOid);
                newReq.AppReqType = SNMPQueryType.Walk;
                newReq.PDU.Type = SNMPPDUType.GetNext;
                if (!mgr.SendRequest(ref newReq))
                {
                    req.WalkComplete = true;
                    DoReply(req, mgr);
                }
            }
            //otherwise just do a normal Reply with the results
            else
            {
                DoReply(req, mgr);
            }
        }

        #endregion requestHandle

        #region PrivateFunctions

        /// <summary>
        /// Sends one packet for req under the manager lock, initialising the socket and starting
        /// ManagerThread when needed. Each call draws a new request ID, so every retry or walk step
        /// is matched by its own ID. Returns false on failure; when the failure left req.Error
        /// nonzero, the finally block removes the request entry and timer this call registered.
        /// </summary>
        private bool SendRequest(ref Request req)
        {
            this.checkIfDisposed();
            bool remember = false;
            var timeoutAdded = false;
            TimeoutData tData = null;

            if (req == null)
            {
                throw new ArgumentNullException();
            }

            if (this.socket == null)
            {
                throw new InvalidOperationException("Socket is NULL!");
            }

            try
            {
                //only manage Sockets, etc from one thread at a time
                lock (this)
                {
                    if (!this.socket.IsReady())
                    {
                        // A fixed sending port is applied only while the socket is not yet
                        // initialised.
                        if (req.SendingPort != 0)
                        {
                            this.socket.SetPort((ushort)req.SendingPort);
                        }

                        try
                        {
                            if (!this.socket.Init(this.OnRecvData))
                            {
                                req.Error = 100;
                                return false;
                            }
                        }
                        catch (Exception exc)
                        {
                            req.Error = 100;
                            req.ExtraError = exc.Message;
                            return false;
                        }

                        // Each newly initialised socket starts a full recycling period, after
                        // which ShutdownSocket runs.
                        if (this.socketRecyclingTimer != null)
                        {
                            this.socketRecyclingTimer.Change((int)this.socketRecyclingPeriod.TotalMilliseconds, -1);
                        }
                    }

                    //need to cause management of the mgrThread
                    try
                    {
                        // The manager thread is created lazily and restarted if it has ended; as a
                        // background thread it does not keep the process alive.
                        if (this.managerThread == null || !this.managerThread.IsAlive)
                        {
                            this.managerThread = new Thread(ManagerThread) { IsBackground = true };
                            this.managerThread.Start(this);
                        }

                        // The port the socket actually bound is recorded on the request.
                        req.SendingPort = (ushort)this.socket.GetActualPort();
                        //chose the next request ID
                        req.RequestID = this.GetNewRequestID();
                        // OriginalTransID keeps the first ID used for this request across retries
                        // and is the key colV3Multis uses.
                        if (req.OriginalTransID == 0)
                        {
                            req.OriginalTransID = req.RequestID;
                        }
                        if (!req.BuildPacket())
                        {
                            return false;
                        }

                        // Traps expect no response, so they are neither registered nor timed.
                        if (req.AppReqType != SNMPQueryType.Trap)
                        {
                            //setup for the response
                            lock (this.colRequests)
                            {
                                this.colRequests.Add(req.RequestID, req);
                            }
                            remember = true;
                            // Only async requests get a timer; synchronous callers time themselves
                            // in InternalQuery from the TimeoutData record below.
                            if (req.Async)
                            {
                                //setup for a potential timeout
                                tData = new TimeoutData(req.RequestID) { control = this, cancelEvent = this.cancelEvent };
                                tData.endTime = DateTime.Now.AddMilliseconds(req.Timeout);
                                // The first firing is at most 500 ms away, and OnTimeout re-arms
                                // the timer until endTime.
                                tData.timer = new Timer(OnTimeout, tData, Math.Min(req.Timeout, 500), -1);

                                if (tData.timer == null)
                                {
                                    if (SNMPLog.IsLogEnabled(LoggingLevel.Error))
                                    {
                                        SNMPLog.LogMessage(LoggingLevel.Error, "Unable to create timer!");
                                    }

                                    req.Error = 101;
                                    return false;
                                }
                                lock (this.colTimeouts)
                                {
                                    this.colTimeouts.Add(tData.xid, tData);
                                }
                                timeoutAdded = true;
                            }

                            // For a synchronous call this shared record tells the waiting thread
                            // which ID is current and when it expires; every resend moves both
                            // forward. The deadline here is in UTC, while the async timer above
                            // uses local time.
                            if (req.TimeoutData != null)
                            {
                                lock (req.TimeoutData)
                                {
                                    req.TimeoutData.ID = req.RequestID;
                                    req.TimeoutData.EndTime = DateTime.UtcNow.AddMilliseconds(req.Timeout);
                                }
                            }
                        }

                        // The buffer is rewound and the stopwatch restarted just before sending,
                        // so the duration HandleRecv stops covers the round trip of this packet.
                        req.Buffer.CurrentPos = 0;
                        req.Duration.Restart();
                        if (!this.socket.SendData(req.Buffer, req.IP, req.Port))
                        {
                            if (SNMPLog.IsLogEnabled(LoggingLevel.Error))
                            {
                                SNMPLog.LogMessage(LoggingLevel.Error, "Unable to send packet!");
                            }

                            req.Error = 102;
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (SNMPLog.IsLogEnabled(LoggingLevel.Error))
                        {
                            SNMPLog.LogMessage(LoggingLevel.Error, String.Format("SendRequest Error: {0}", ex.Message));
                        }

                        return false;
                    }
                }
            }
            finally
            {
                // Rollback is keyed on req.Error and undoes only what this call registered, as
                // tracked by remember and timeoutAdded.
                if (req.Error != 0)
                {
                    if (timeoutAdded)
                    {
                        lock (this.colTimeouts)
                        {
                            this.colTimeouts.Remove(req.RequestID);
                            if (tData != null && tData.timer != null)
                            {
                                tData.timer.Dispose();
                            }
                        }
                    }

                    if (remember)
                    {
                        lock (this.colRequests)
                        {
                            this.colRequests.Remove(req.RequestID);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the next ID, wrapping from 65535 back to 1 so the wrap skips zero. Example: a
        /// counter at 65534 yields 65535, then 1, then 2.
        /// </summary>
        private uint GetNewRequestID()
        {
            uint result;

            lock (this)
            {
                if (this.requestIDCounter != UInt16.MaxValue)
                {
                    this.requestIDCounter++;
                }
                else
                {
                    this.requestIDCounter = 1;
                }
                result = this.requestIDCounter;
            }

            return result;
        }

        /// <summary>
        /// Empties all pending state after a cancel: queued items are discarded, with any
        /// synchronous caller blocked on a timeout marker woken; the request and v3 maps are
        /// cleared; and each live timeout is finished by calling OnTimeout directly. It runs under
        /// the manager lock, which OnTimeout takes again; Monitor locks are re-entrant, so that
        /// does not block.
        /// </summary>
        private void CleanCollections()
        {
            CResponse r;
            List<TimeoutData> keys;
            lock (this)
            {
                lock (this.eventQueue)
                {
                    while (this.eventQueue.Count > 0)
                    {
                        r = this.eventQueue.Dequeue();
                        if (r.IsTimeout)
                        {
                            lock (r)
                            {
                                Monitor.Pulse(r);
                            }
                        }
                    }
                }
                lock (this.colRequests)
                {
                    this.colRequests.Clear();
                }

                lock (this.colV3Multis)
                {
                    this.colV3Multis.Clear();
                }

                lock (this.colTimeouts)
                {
                    //manually time them out instead of letting the timer do it
                    while (this.colTimeouts.Count > 0)
                    {
                        // A fresh snapshot is taken on each pass because OnTimeout may remove the
                        // first entry from the map; the loop ends once the map is empty.
                        keys = new List<TimeoutData>(this.colTimeouts.Values);
                        OnTimeout(keys[0]);
                        //let the threads do their stuff
                        System.Threading.Thread.Sleep(0);
                    }
                }
            }
        }

        /// <summary>
        /// Shared path for Query and BeginQuery. It checks the target, builds the request byte,
        /// holds back v3 varbinds until discovery, attaches the current cancel event and sends.
        /// Synchronous non-trap calls then block until completion, cancellation or timeout and hand
        /// back a copy of the finished request. requestResult is assigned before any error is
        /// returned, and failures are reported through its Error.
        /// </summary>
        private bool InternalQuery(Request req, bool Async, out Request requestResult)
        {
            bool retval = false;
            bool incremented = false;

            checkIfDisposed();

            if (req == null)
            {
                throw new ArgumentNullException("req");
            }
            req.Async = Async;
            requestResult = new Request();


            // A missing address or a zero port fails before anything is sent or counted.
            if (req.IP == null || req.Port == 0)
            {
                requestResult.Error = 31206;
                return false;
            }

            if (!req.SetRequestByte())
            {
                requestResult.Error = req.Error;
                return false;
            }

            //our decision to use sync requests on v3 is based on our detection of new Engines
            //  because we don't know what session is good yet
            if (req.Version == 3)
            {
                // MD5 authentication is refused whenever the FIPS restriction reports enabled.
                if (req.Session.AuthType == SNMPAuth.MD5
                    && FIPSHelper.FIPSRestrictionEnabled)
                {
                    requestResult.Error = 31225;
                    return false;
                }

                // Until discovery is complete, the varbinds move into PendingVarBinds and the
                // request goes out empty; HandleRecv adds them back once the session reaches
                // DiscoveryComplete. Example: a Get for three OIDs sent before discovery first
                // goes out with none, and the three return in the later request.
                if (req.Session.State != SNMPv3SessionState.DiscoveryComplete
                    && req.PDU.VarBinds.Count > 0)
                {
                    req.PendingRequestType = req.AppReqType;
                    req.PendingVarBinds = new List<VarBind>();
                    foreach (VarBind vb in req.PDU.VarBinds)
                    {
                        req.PendingVarBinds.Add(vb);
                    }
                    req.PDU.VarBinds.Clear();
                }
            }

            // Synchronous requests get a completion event, a transaction ID of their own and a
            // shared timeout record that SendRequest fills with the current request ID and
            // deadline.
            if (!req.Async && req.AppReqType != SNMPQueryType.Trap)
            {
                req.CompleteEvent = new ManualResetEvent(false);
                req.TransID = this.GetNewRequestID();
                req.TimeoutData = new RequestTimeoutData();
            }


            //make sure we are not in a cancelled state
            lock (this)
            {
                if (this.cancelEvent.WaitOne(0, false))
                {
                    this.cancelEvent.Reset();
                }
                //assign this for each request, because cancelling invalidates
                // the original event
                req.CancelEvent = this.cancelEvent;
            }

            try
            {
                // Traps are not counted as outstanding, since they are never registered and no
                // reply will arrive to lower the count.
                if (req.AppReqType != SNMPQueryType.Trap)
                {
                    Interlocked.Increment(ref this.outstandingQueries);
                    incremented = true;
                }
                if (!SendRequest(ref req))
                {
                    if (SNMPLog.IsLogEnabled(LoggingLevel.Error))
                    {
                        SNMPLog.LogMessage(LoggingLevel.Error, "SNMPManager::InternalQuery() unable to send request");
                    }

                    requestResult.Error = req.Error;
                    return false;
                }

                PerfCounters.Instance.IncrementQueryCount();

                if (!req.Async && req.AppReqType != SNMPQueryType.Trap)
                {
                    // CompleteEvent sits at index 0 and the cancel event at index 1, which the evt
                    // check after the loop relies on.
                    WaitHandle[] waitHandles = new WaitHandle[2];
                    waitHandles[0] = req.CompleteEvent;
                    waitHandles[1] = this.cancelEvent;
                    uint outstandingTxID = req.TimeoutData.ID;
                    TimeSpan remainingTime = req.TimeoutData.EndTime.Subtract(DateTime.UtcNow);
                    if (remainingTime.TotalMilliseconds <= 0)
                        remainingTime = TimeSpan.Zero;

                    int evt = 0;
                    using (PerfCounters.Instance.MessureAvgQueryExecutionTime())
                    {
                        // 0x102 is the value WaitHandle.WaitTimeout. Each wait runs only until the
                        // current deadline; after a timed-out wait the record is read again,
                        // because a retry may have moved the deadline and changed the ID.
                        while ((evt = WaitHandle.WaitAny(waitHandles, remainingTime, false)) == 0x102)
                        {
                            //take the newest transaction ID from the timeout
                            lock (req.TimeoutData)
                            {
                                outstandingTxID = req.TimeoutData.ID;
                                remainingTime = req.TimeoutData.EndTime.Subtract(DateTime.UtcNow);
                            }

                            if (remainingTime.TotalMilliseconds > 0)//If the WaitAny timed out earlier, just call it again.
                                continue;//If the WaitAny timed out because of a timeout, make the timeout now to insure we are the only ones handling this.

                            //the event slipped through, it never made it to the manager thread
                            // so we need to make the manager thread run timeout for us now
                            CResponse timedout = new CResponse();
                            // Synchronous requests have no timer, so this marker is what brings
                            // their timeout to HandleTimeout, which may resend with a new ID and
                            // deadline.
                            timedout.IsTimeout = true;
                            timedout.RequestID = outstandingTxID;

                            //obtain exclusitive right to the result, so the rest of the thread has to wait for us to finish our thing first
                            lock (timedout)
                            {
                                // The marker's monitor is held while it is queued, so
                                // ManagerThread cannot pulse before Monitor.Wait starts; Wait
                                // releases the lock and returns after the pulse ManagerThread
                                // sends once the marker is handled.
                                lock (eventQueue)
                                {
                                    this.eventQueue.Enqueue(timedout);
                                }
                                this.msgsWaitingEvent.Set();
                                Monitor.Wait(timedout);
                            }

                            //get the newest transaction ID from the timeout
                            lock (req.TimeoutData)
                            {
                                outstandingTxID = req.TimeoutData.ID;
                                remainingTime = req.TimeoutData.EndTime.Subtract(DateTime.UtcNow);
                            }
                            if (remainingTime.TotalMilliseconds <= 0)
                                remainingTime = TimeSpan.Zero;
                        }
                    }

                    // The loop ends only on index 0, meaning the request completed, or index 1,
                    // meaning the cancel event fired.
                    if (evt == 1)
                    {
                        //cancel event
                        req.Error = 31221;
                    }

                    // The per-call completion event and timeout record are dropped once the wait
                    // is over.
                    req.CompleteEvent.Close();
                    req.CompleteEvent = null;
                    req.TimeoutData = null;
                    waitHandles[0] = null;
                    waitHandles[1] = null;
                    waitHandles = null;

                    // For v3 calls whose final transaction moved away from the original, the
                    // result is the request DoReply parked in colV3Multis; if none was parked, the
                    // call fails with the request's own error, or 31224 when that is zero.
                    if (req.Version == 3 && req.TransID != req.OriginalTransID)
                    {
                        Request newReq = null;
                        lock (this.colV3Multis)
                        {
                            if (this.colV3Multis.TryGetValue(req.OriginalTransID, out newReq))
                            {
                                this.colV3Multis.Remove(req.OriginalTransID);
                            }
                        }
                        if (newReq != null)
                        {
                            requestResult = new Request(newReq);
                        }
                        else
                        {
                            requestResult.Error = req.Error != 0 ? req.Error : 31224;
                            return false;
                        }

                        newReq = null;
                    }
                    else
                    {
                        // Otherwise the caller gets a copy of the request itself, carrying the
                        // reply or its error.
                        requestResult = new Request(req);
                    }
                }
                retval = true;

            }
            finally
            {
                // A false return undoes the count raised above; a successful send leaves it for
                // DoReply to lower.
                if (!retval)
                {
                    if (incremented && this.outstandingQueries > 0)
                    {
                        Interlocked.Decrement(ref this.outstandingQueries);
                    }
                }
            }

            //we did our own accounting of this query here, query count will be incremented
            // when the request is sent above
            return retval;
        }
        #endregion PrivateFunctions

        #region SNMPManager ISnmpManager

        /// <summary>
        /// Signals the cancel event held by every request sent since the last Cancel, installs a
        /// new one for later requests, clears pending state through CleanCollections and zeroes the
        /// outstanding count. Synchronous callers waiting in InternalQuery wake through the old
        /// event, which is in their wait handles.
        /// </summary>
        public void Cancel()
        {
            this.checkIfDisposed();
            //set the event, fire it to all outstanding requests
            lock (this)
            {
                if (this.cancelEvent != null)
                {
                    this.cancelEvent.Set();
                    this.cancelEvent = new ManualResetEvent(false);
                }

                //clean the collections
                this.CleanCollections();
                Interlocked.Exchange(ref this.outstandingQueries, 0);
            }
        }

        ///Ok, we got data, use the event to throw this over to the ManagerThread so that
        /// it can be processed without delay (or race conditions caused by delegates
        /// being called directly from this socket thread).  We need to ensure we use the 
        /// same thread as the timeout or our eventing wont work.  The thread safe queue was
        /// used not because Windows API calls are NOT thread safe, but because .NET makes it 
        /// easy and I don't have to worry about debugging re-entrancy issues.  All API calls
        /// should be thread safe
        internal void OnRecvData(ByteBuffer buffer)
        {
            // The socket's buffer itself is queued, and ManagerThread later moves it onto the
            // matching request.
            CResponse result = new CResponse();
            result.IsTimeout = false;
            result.data = buffer;
            lock (this.eventQueue)
            {
                this.eventQueue.Enqueue(result);
            }
            this.msgsWaitingEvent.Set();
        }

        /// <summary>
        /// Starts an async query and returns at once; results arrive from ManagerThread through the
        /// request's reply interface or delegate. With useDefaultInfo the defaults are copied and
        /// overlaid with the caller's non-default fields, otherwise the caller's request is copied,
        /// and FillDefaultFields then completes the copy. The copy, not the caller's object, is
        /// what gets sent.
        /// </summary>
        public bool BeginQuery(SNMPRequest snmpRequest, bool useDefaultInfo, out int errorNumber, out string errorDescription)
        {
            this.checkIfDisposed();
            errorNumber = 0;
            errorDescription = "";
            if (snmpRequest == null)
            {
                throw new ArgumentNullException();
            }
            if (snmpRequest.request == null)
            {
                throw new ArgumentNullException();
            }
            bool result = false;
            Request tempRequest = null;
            if (useDefaultInfo)
            {
                lock (this.defaultInfo)
                {
                    tempRequest = new Request(this.defaultInfo.request);
                }
                //replace what we don't have locally (copying will be applied!)
                tempRequest.FillNonDefaultFields(snmpRequest.request);
            }
            else
            {
                tempRequest = new Request(snmpRequest.request); //!!!
            }
            Request.FillDefaultFields(tempRequest);

            //detect invalid request, warn
            if (tempRequest.AppReqType == SNMPQueryType.Walk && tempRequest.ReplyInterface == null
                && tempRequest.ReplyDelegate == null)
            {
                // A walk produces many replies, so it is rejected when there is no callback to
                // deliver them to.
                tempRequest.Error = 31222;
                errorNumber = 31222;
                errorDescription = SNMPStrings._31222;
                return false;
            }
            Request resultRequest = null;
            result = this.InternalQuery(tempRequest, true, out resultRequest);
            //use NULL check of resultRequest, not the actual return value
            if (!result && resultRequest != null) // this will probably NOT be true
            {
                errorNumber = (int)resultRequest.Error;
                errorDescription = resultRequest.ErrorDescription;
            }
            return result;
        }

        public SNMPResponse Query(SNMPRequest request)
        {
            return Query(request, false);
        }

        /// <summary>
        /// Synchronous form of BeginQuery: it blocks in InternalQuery and returns a response even
        /// on failure, with the failure in its error fields, and updates performance counters from
        /// the outcome.
        /// </summary>
        public SNMPResponse Query(SNMPRequest snmpRequest, bool useDefaultInfo)
        {
            this.checkIfDisposed();
            if (snmpRequest == null)
            {
                throw new ArgumentNullException("snmpRequest");
            }
            if (snmpRequest.request == null)
            {
                throw new ArgumentNullException("SNMPRequest::Request");
            }

            SNMPResponse result = new SNMPResponse();
            Request tempRequest = null;
            if (useDefaultInfo)
            {
                lock (this.defaultInfo)
                {
                    tempRequest = new Request(this.defaultInfo.request);
                }
                //replace what we don't have locally (copying will be applied!)
                tempRequest.FillNonDefaultFields(snmpRequest.request);
            }
            else
            {
                tempRequest = new Request(snmpRequest.request); //!!!
            }
            Request.FillDefaultFields(tempRequest);

            //detect invalid request, warn
            if (tempRequest.AppReqType == SNMPQueryType.Walk && tempRequest.ReplyInterface == null
                && tempRequest.ReplyDelegate == null)
            {
                tempRequest.Error = 31222;
                result.SetInnerRequest(tempRequest);
                return result;
            }
            Request resultRequest = null;
            this.InternalQuery(tempRequest, false, out resultRequest);
            if (resultRequest != null)
            {
                result.SetInnerRequest(resultRequest);
                this.InspectErrors(snmpRequest, result);
            }
            else
            {
                result.request.Error = 31221;
                result.request.ExtraError = "Internal Error - SNMPManager::InternalQuery()";
            }

            return result;
        }

        /// <summary>
        /// IncrementSnmpTimeoutCount is called for every nonzero error number other than 31040, and
        /// the error count for every nonzero one. A missing OID is counted when the request listed
        /// OIDs and the response has none or a different number of them.
        /// </summary>
        private void InspectErrors(SNMPRequest request, SNMPResponse response)
        {
            if (response != null && request != null)
            {
                if (response.ErrorNumber != 0)
                {
                    if (response.ErrorNumber != 31040)
                    {
                        PerfCounters.Instance.IncrementSnmpTimeoutCount();
                    }
                    PerfCounters.Instance.IncrementErrorCount();
                }
                if (response.OIDs == null && request.OIDs != null)
                {
                    PerfCounters.Instance.IncrementMissingOidCount();
                }
                else if (response.OIDs != null && request.OIDs != null
                        && response.OIDs.Count != request.OIDs.Count)
                {
                    PerfCounters.Instance.IncrementMissingOidCount();
                }
            }
        }

        /// <summary>
        /// Read without a lock, so the value can change as soon as it is returned.
        /// </summary>
        public int OutstandingQueries
        {
            get
            {
                this.checkIfDisposed();
                return this.outstandingQueries;
            }
        }

        /// <summary>
        /// Returns the live template, so changes made to it affect every later query that passes
        /// useDefaultInfo.
        /// </summary>
        public SNMPRequest DefaultInfo
        {
            get
            {
                this.checkIfDisposed();
                return this.defaultInfo;
            }
        }

        #endregion public members


        #region IDisposable implementation
        public virtual void Dispose()
        {
            this.DoDispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources in a fixed order: Cancel clears pending work, the timers stop,
        /// retired sockets are flushed, the socket is disposed, and quitEvent lets ManagerThread
        /// leave while Join waits for it before its events are closed and the collections dropped.
        /// disposed is set in finally, so even a failure part-way makes later calls throw
        /// ObjectDisposedException.
        /// </summary>
        private void DoDispose(bool disposing)
        {

            if (!this.disposed)
            {
                try
                {
                    lock (this)
                    {
                        if (disposing)
                        {
                            // Dispose all managed resources.
                            Cancel();
                            if (this.refreshSocketSettingTimer != null)
                            {
                                this.refreshSocketSettingTimer.Dispose();
                            }
                            this.refreshSocketSettingTimer = null;
                            if (this.socketRecyclingTimer != null)
                            {
                                this.socketRecyclingTimer.Dispose();
                            }
                            this.socketRecyclingTimer = null;
                            if (this.socketKeepAliveTimer != null)
                            {
                                this.socketKeepAliveTimer.Dispose();
                                this.socketKeepAliveTimer = null;

                                // Retired sockets are kept only while the keep-alive timer exists,
                                // so they are flushed only on this branch; DateTime.MaxValue is
                                // later than any expiry, so every one is disposed.
                                DisposeOrphanSockets(DateTime.MaxValue);
                            }
                            if (this.socket != null)
                            {
                                this.socket.Dispose();
                            }
                            this.socket = null;
                            if (this.quitEvent != null)
                            {
                                this.quitEvent.Set();
                            }
                            if (this.managerThread != null)
                            {
                                this.managerThread.Join();
                            }
                            this.msgsWaitingEvent.Close();
                            this.quitEvent.Close();
                            this.colTimeouts = null;
                            this.colRequests = null;
                            this.colV3Multis = null;
                            this.eventQueue = null;
                            this.msgsWaitingEvent = null;
                        }
                    }
                }
                finally
                {
                    this.disposed = true;
                }

            }
        }

        /// <summary>
        /// Called at the start of the public query, cancel and property members and of SendRequest.
        /// </summary>
        private void checkIfDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SNMPManager");
            }
        }

        #endregion IDisposable implementation

        /// <summary>
        /// Recycling timer callback. With no timeout since the last recycle and forcing off, the
        /// socket is kept and the timer re-armed for another period. Otherwise the flag is cleared,
        /// the old socket is parked as an orphan until now plus the keep-alive period, or disposed
        /// at once when no keep-alive timer exists, and a new socket replaces it. The timer is not
        /// re-armed here; SendRequest re-arms it whenever it initialises a socket.
        /// </summary>
        private void ShutdownSocket()
        {
            if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose))
            {
                SNMPLog.LogMessage(LoggingLevel.Verbose, "Shuttingdown socket on port");
            }
            lock (this)
            {
                if (!this.timeoutOccurred && !this.socketRecyclingForce)
                {
                    if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose))
                    {
                        SNMPLog.LogMessage(LoggingLevel.Verbose, "Shuttingdown socket on port skipped");
                    }

                    if (this.socketRecyclingTimer != null)
                    {
                        this.socketRecyclingTimer.Change((int)this.socketRecyclingPeriod.TotalMilliseconds, -1);
                    }
                    return;
                }

                this.timeoutOccurred = false;

                if (this.socketKeepAliveTimer != null)
                {
                    lock (this.orphanSockets)
                    {
                        this.orphanSockets.Enqueue(new OrphanSocket(DateTime.UtcNow.Add(this.socketKeepAlivePeriod), this.socket));
                    }
                }   
                else
                {
                    this.socket.Dispose();
                }

                this.socket = this.socketFactory.CreateSocket();
            }

        }

        /// <summary>
        /// Dispose sockets that are no longer used for the number of seconds specified in socketKeepAlivePeriod.
        /// </summary>
        /// <param name="state">not used</param>
        void DisposeOrphanSockets(object state)
        {
            // Keep-alive timer callback, run every second; it passes UTC time to match the expiry
            // times ShutdownSocket sets.
            this.DisposeOrphanSockets(DateTime.UtcNow);
        }

        /// <summary>
        /// Dispose sockets that are no longer used for a given number of seconds.
        /// </summary>
        /// <param name="now">current time used to detect expired sockets</param>
        void DisposeOrphanSockets(DateTime now)
        {
            // Stops at the first orphan that has not yet expired, so entries behind it wait even
            // if they expire sooner, for example after the keep-alive period was shortened.
            lock (this.orphanSockets)
            {
                while (true)
                {
                    if (this.orphanSockets.Count == 0)
                    {
                        return;
                    }
                    OrphanSocket orphan = this.orphanSockets.Peek();
                    if (orphan.Expiration > now)
                    {
                        return;
                    }

                    orphan = this.orphanSockets.Dequeue();
                    if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose))
                    {
                        SNMPLog.LogMessage(LoggingLevel.Verbose, string.Format("Shuttingdown socket on port {0}", orphan.Socket.GetActualPort()));
                    }
                    orphan.Socket.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs at construction and then every minute. The new periods are stored first, and if the
        /// recycling period did not change nothing else happens. A period of zero removes the
        /// recycling timer; otherwise the timer is created stopped and armed only if the socket is
        /// already initialised. Example: at construction the previous period is zero, so a
        /// configured 30 s creates the timer, while a configured 0 returns early and no timer is
        /// made.
        /// </summary>
        void RefreshSocketRecycling(object state)
        {
            // don't read configuration under lock
            TimeSpan socketRecyclingPeriod = GetSocketRecyclingInterval();
            TimeSpan socketKeepAlivePeriod = GetSocketKeepAliveInterval();

            lock (this)
            {
                var prevSocketRecyclingPeriod = this.socketRecyclingPeriod;
                this.socketRecyclingPeriod = socketRecyclingPeriod;
                this.socketKeepAlivePeriod = socketKeepAlivePeriod;

                if (prevSocketRecyclingPeriod == this.socketRecyclingPeriod)
                {
                    return;
                }

                if (this.socketRecyclingPeriod == TimeSpan.Zero)
                {
                    if (this.socketRecyclingTimer != null)
                    {
                        this.socketRecyclingTimer.Dispose();
                    }
                    this.socketRecyclingTimer = null;
                    return;
                }

                if (this.socketRecyclingTimer == null)
                {
                    this.socketRecyclingTimer = new Timer((o) => this.ShutdownSocket(), this, Timeout.Infinite, Timeout.Infinite);
                }

                if (this.socket.IsReady())
                {
                    this.socketRecyclingTimer.Change((int)this.socketRecyclingPeriod.TotalMilliseconds, -1);
                }

                // The keep-alive timer is created once, ticks every 1000 ms, and is not removed
                // here if the period later becomes zero; this point is reached only when the
                // recycling period changed.
                if ((this.socketKeepAlivePeriod != TimeSpan.Zero) && this.socketKeepAliveTimer == null)
                {
                    this.socketKeepAliveTimer = new Timer(this.DisposeOrphanSockets, null, 1000, 1000);
                }
            }

        }

        /// <summary>
        /// Reads a string value under HKLM, using the Wow6432Node path when the process is 64-bit,
        /// that is when IntPtr.Size is 8. A missing key, a non-string value or a read error all
        /// yield defaultValue; the read error is logged at Error level and a missing key at
        /// Verbose.
        /// </summary>
        private static string GetConfiguration(string tag, string defaultValue)
        {
            //read from registry
            string regPath = "Software\\ValteMex.Net\\SWNetPerfMon\\Settings";
            if (IntPtr.Size == 8)
            {
                regPath = "Software\\Wow6432Node\\ValteMex.Net\\SWNetPerfMon\\Settings";
            }

            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath))
            {
                if (key != null)
                {
                    try
                    {
                        string result = key.GetValue(tag, defaultValue) as string;
                        return result ?? defaultValue;
                    }
                    catch (Exception exc)
                    {
                        SNMPLog.LogMessage(LoggingLevel.Error, string.Format("Can't read configuration [{0}], {1}", tag, exc));
                    }
                }
                else
                {
                    SNMPLog.LogMessage(LoggingLevel.Verbose, string.Format("Registry path doesn't exists [{0}]", regPath));
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Interval in seconds, default 30. An unparsable value falls back to 30, any nonzero value
        /// below 10 is raised to 10, and 0 is kept, which turns recycling off. Examples: "5" gives
        /// 10 s, "-3" gives 10 s and "abc" gives 30 s.
        /// </summary>
        private static TimeSpan GetSocketRecyclingInterval()
        {
            //read from registry
            string resultDefault = "30";
            string result = GetConfiguration("SNMP_SocketRecyclingInterval", resultDefault);

            int value = 0;
            if (!int.TryParse(result, out value))
            {
                SNMPLog.LogMessage(LoggingLevel.Error, string.Format("SNMP_SocketRecyclingInterval is incorrect [{0}]. Default value will be used", result));
                value = int.Parse(resultDefault);
            }

            //safty 
            int minValue = 10;
            if (value != 0 && value < minValue)
            {
                SNMPLog.LogMessage(LoggingLevel.Error, string.Format("SNMP_SocketRecyclingInterval is too low [{0}]. Minimum value {1} will be used", value, minValue));
                value = minValue;
            }
            if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose))
            {
                SNMPLog.LogMessage(LoggingLevel.Verbose, string.Format("SNMP_SocketRecyclingInterval is [{0}] ", value));
            }

            return TimeSpan.FromSeconds(value);
        }

        /// <summary>
        /// Seconds a retired socket is kept before disposal, default 10 and with no lower bound; an
        /// unparsable value gives 10, and 0 keeps the keep-alive timer from being created, so
        /// ShutdownSocket then disposes old sockets at once.
        /// </summary>
        private static TimeSpan GetSocketKeepAliveInterval()
        {
            //read from registry
            string resultDefault = "10";
            string result = GetConfiguration("SNMP_SocketKeepAliveInterval", resultDefault);

            int value = 0;
            if (!int.TryParse(result, out value))
            {
                SNMPLog.LogMessage(LoggingLevel.Error, string.Format("SNMP_SocketKeepAliveInterval is incorrect [{0}]. Default value will be used", result));
                value = int.Parse(resultDefault);
            }

            if (SNMPLog.IsLogEnabled(LoggingLevel.Verbose))
            {
                SNMPLog.LogMessage(LoggingLevel.Verbose, string.Format("SNMP_SocketKeepAliveInterval is [{0}] ", value));
            }

            return TimeSpan.FromSeconds(value);
        }

        /// <summary>
        /// Pairs a retired socket with the UTC time after which DisposeOrphanSockets may dispose
        /// it.
        /// </summary>
        private class OrphanSocket
        {
            public DateTime Expiration;
            public ISNMPSocket Socket;
            public OrphanSocket(DateTime expiration, ISNMPSocket socket)
            {
                this.Expiration = expiration;
                this.Socket = socket;
            }
        }
    }
}
