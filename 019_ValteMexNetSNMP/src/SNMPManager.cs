using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using Microsoft.Win32;
using ValteMex.Common.Utility;

namespace ValteMex.Net.SNMP
{
	using ValteMex.Logging;

	/// <summary>
	/// SNMP Management Class
	/// </summary>
	public class SNMPManager : ISnmpManager, IDisposable
	{
		#region Private Implementation

		private readonly CancellationTokenSource _quitCancelationTokenSource;
		private CancellationTokenSource _cancelCancelationTokenSource;

		/// <summary>Get the default info.</summary>
        /// <returns>The default "info" data structure.</returns>
		private readonly SNMPRequest _defaultInfo;

		/// <summary>The event manager thread.</summary>
		private Thread _managerThread;

		/// <summary>The event queue.</summary>
		private Queue<CResponse> _eventQueue;

		/// <summary>Queue of request timeouts.</summary>
		/// <remarks>The queue is ordered by timeout end time.</remarks>
		private PriorityQueue<RequestTimeoutData> _timeoutQueue;
		/// <summary>The timeout thread</summary>
		private Thread _timeoutThread;

		/// <summary>The socket factory to create a socket from.</summary>
		private readonly ISNMPSocketFactory _socketFactory;
		/// <summary>This is the main object that listens for data.</summary>
		private ISNMPSocket _socket;

		/// <summary>Count of outstanding requests.</summary>
		private int _outstandingQueries;
		/// <summary>The collection of requests.</summary>
		private Request[] _colRequests;
		/// <summary>The collection of all requests that make up multi request V3.</summary>
		private Dictionary<uint,Request> _colV3Multis;
		/// <summary>Request ID generator.</summary>
		private int _requestIDCounter;
		/// <summary>SNMP socket timer</summary>
		private Timer _socketRecyclingTimer;
		/// <summary>Keep alive timer</summary>
		private Timer _socketKeepAliveTimer;
		/// <summary>SNMP socket recycling period</summary>
		private TimeSpan _socketRecyclingPeriod;
		/// <summary>Keep alive period</summary>
		private TimeSpan _socketKeepAlivePeriod;
		/// <summary>If true then SNMP socket will always be recycled</summary>
		private readonly bool _socketRecyclingForce;
		/// <summary>Orphan sockets keeping the UDP packets between recycling phase</summary>
		private readonly Queue<OrphanSocket> _orphanSockets;
        private Timer _refreshSocketSettingTimer;

				/// <summary>Any request has timeout</summary>
		private bool _timeoutOccurred;

		#endregion
		#region Construction and Destruction

		/// <summary>Constructs an SNMP Manager object.</summary>
		public SNMPManager() : this(new SNMPSocketFactory()) {}

		internal SNMPManager(ISNMPSocketFactory factory)
		{
			_socketFactory = factory ?? throw new ArgumentNullException("factory");
            _defaultInfo = new SNMPRequest();
			_socket = factory.CreateSocket();
			_quitCancelationTokenSource = new CancellationTokenSource();
			_cancelCancelationTokenSource = new CancellationTokenSource();

			//	It is a 2 char mask
			//	We do not care about all the blanks we lose.
			_colRequests = new Request[65536];
			_colV3Multis = new Dictionary<UInt32,Request>();
			ByteBuffer eng_boots;
			if (SNMPEncryption.RNG(out eng_boots, 2))
			{
				_requestIDCounter = BitConverter.ToUInt16(eng_boots.GetBuffer(), 0);
			}
			else
			{
				_requestIDCounter = 0;
			}

			_eventQueue = new Queue<CResponse>();
			_timeoutQueue = new PriorityQueue<RequestTimeoutData>(new ComparerTimeoutData());
			_orphanSockets = new Queue<OrphanSocket>();

			RefreshSocketRecycling(null);
            _refreshSocketSettingTimer = new Timer(RefreshSocketRecycling, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));

            _socketRecyclingForce = GetConfiguration("SNMP_SocketRecyclingForce", "False").Equals("True", StringComparison.OrdinalIgnoreCase);

			GetReadySocket();
		}

		internal void SetRequestID(UInt32 value)
		{
			lock (this)
			{
				_requestIDCounter = (int)value;
			}
		}

		/// <summary>Destructor</summary>
		~SNMPManager()
		{
			// The problem with finalize is that the internal classes may have already been finalized
			//  so execution of this can throw an unhandled exception
			DoDispose(false);
		}

		internal void OnTimeout(RequestTimeoutData timeoutData)
		{
			// We might have received the response already and this is just timeout thread being late
			if (_colRequests[timeoutData.ID] == null)
				return;

			// The timeout thread has to do this to avoid a lock on the collection
			CResponse tmp = new CResponse();
			// The timeout is queued as a synthetic event so the manager thread stays the only
			// consumer that takes entries out of _colRequests.
			tmp.IsTimeout = true;
			tmp.RequestID = timeoutData.ID;
			AddRequest(tmp);
		}

		internal static void ManagerThread(object mgrObject)
		{
			if (mgrObject == null)
				throw new ArgumentNullException();

			// One dispatcher per manager. Every reply, timeout and cancel goes through this loop
			// in FIFO order, so they are handled one at a time.
			SNMPManager mgr = (SNMPManager)mgrObject;

			while (true)
			{
				// Get the request to process
				CResponse resp = null;
				lock (mgr._eventQueue)
				{
					// An empty queue makes the thread wait without taking an item. It loops back
					// after a Pulse from AddRequest or from DoDispose at shutdown; once Dispose has
					// asked it to quit it does not wait, since that Pulse may already have passed.
					if (mgr._eventQueue.Count == 0 && !mgr._quitCancelationTokenSource.IsCancellationRequested)
					{
						Monitor.Wait(mgr._eventQueue);
					}
					else
					{
						resp = mgr._eventQueue.Dequeue();
					}
				}
				// Exit the thread
                if (mgr._quitCancelationTokenSource.IsCancellationRequested)
				{
					// The quit flag is tested after each dequeue. Once Dispose cancels the token,
					// any events still in the queue are left unprocessed.
					break;
				}
				// Handle the message
				if (resp != null)
				{
					uint reqID;
					// Timeout and cancel events carry their ID directly. Only real packets need
					// the request ID parsed out of the raw bytes.
					if (!resp.IsTimeout && !resp.IsCanceled)
					{
						// get the requestID
						// This will not cause an error since we already took out the valid squence byte
						reqID = SNMPUtility.GetRequestIDFromRawPacket(resp.data);
					}
					else
					{
						reqID = resp.RequestID;
					}

                    if (SNMPLog.IsLogEnabled("Verbose") || SNMPLog.IsLogEnabled("Manager"))
                        SNMPLog.LogMessage(new string[] { TraceLevel.Verbose.ToString(), "Manager" }, "ManagerThread: got Event for ID: " + String.Format("{0:x}", reqID));

                    // Make sure we have a valid request id
                    if (reqID >= 65536u)
					{
                        if (SNMPLog.IsLogEnabled("Verbose") || SNMPLog.IsLogEnabled("Manager"))
                            SNMPLog.LogMessage(new string[] { TraceLevel.Verbose.ToString(), "Manager" }, "ManagerThread: Invalid request id, skipping: " + String.Format("{0:x}", reqID));
                        continue;
					}

					// Get the request to process
					Request req = mgr._colRequests[reqID];
					// The slot is cleared before the request is handled. A second event for the
					// same ID, such as a late reply or a late timeout, then finds null and is
					// ignored.
					mgr._colRequests[reqID] = null;
					if (req != null)
					{
						req.TimeStamp = resp.TimeStamp;
						if (SNMPLog.IsLogEnabled("Verbose") || SNMPLog.IsLogEnabled("Manager"))
							SNMPLog.LogMessage(new string[] { TraceLevel.Verbose.ToString(), "Manager" }, "ManagerThread: got Request for ID: " + String.Format("{0:x}", reqID) + " from collection");
						// Let the rest of the code know what happened
						if (resp.IsCanceled)
						{
							if (SNMPLog.IsLogEnabled("Verbose") || SNMPLog.IsLogEnabled("Manager"))
								SNMPLog.LogMessage(new string[] { TraceLevel.Verbose.ToString(), "Manager" }, "ManagerThread: Calling HandleCanceled for ID: " + String.Format("{0:x}", reqID));
							HandleCancel(req, mgr);
						}
						// Handle the timeout
						else if (resp.IsTimeout)
						{
							if (SNMPLog.IsLogEnabled("Verbose") || SNMPLog.IsLogEnabled("Manager"))
								SNMPLog.LogMessage(new string[] { TraceLevel.Verbose.ToString(), "Manager" }, "ManagerThread: Calling HandleTimeout for ID: " + String.Format("{0:x}", reqID));
							HandleTimeout(req, mgr);
						}
						// Handle the request
						else
						{
							// Set this responses buffer
							req.Buffer = resp.data;
							// The buffer now belongs to the request, and the event no longer holds
							// a reference to it.
							resp.data = null;
							if (SNMPLog.IsLogEnabled("Verbose") || SNMPLog.IsLogEnabled("Manager"))
								SNMPLog.LogMessage(new string[] { TraceLevel.Verbose.ToString(), "Manager" }, "ManagerThread: Calling HandleRecv for ID: " +  String.Format("{0:x}", reqID));
							HandleRecv(req, mgr);
						}
					}
					else
					{
                        if (SNMPLog.IsLogEnabled("Verbose") || SNMPLog.IsLogEnabled("Manager"))
                            SNMPLog.LogMessage(new string[] { TraceLevel.Verbose.ToString(), "Manager" }, "ManagerThread: unable to get request for ID: " + String.Format("{0:x}", reqID) + " from collection (might have been retrieved already).");
                    }
				}
				// endif (response != null)
			}
			// end while
		}

		internal static void TimeoutThread(object mgrObject)
		{
			if (mgrObject == null)
				throw new ArgumentNullException();

			SNMPManager mgr = (SNMPManager)mgrObject;
			while (!mgr._quitCancelationTokenSource.Token.WaitHandle.WaitOne(200))
			{
				// Make sure we have at least one item
				while (mgr._timeoutQueue.Count > 0)
				{
					DateTime now = DateTime.UtcNow;
					RequestTimeoutData timeout;
					// Get the topmost item and see if we timed out yet
					lock (mgr._timeoutQueue)
					{
						if (mgr._timeoutQueue.Count == 0)
							break;

						timeout = mgr._timeoutQueue.Peek();
						if (timeout.EndTime > now)
							break;

						timeout = mgr._timeoutQueue.Dequeue();
					}
					// The OnTimeout() takes a lock and this could cause a chance of deadlock
					mgr.OnTimeout(timeout);
				} // end while
			} // end while
		}

		internal static void DoReply(Request req, SNMPManager mgr, bool releaseSyncCall = true)
		{
			// A null request or manager is ignored entirely. No counter is decremented and no sync
			// waiter is released.
			if (req != null && mgr != null)
			{
				try
				{
					if (req.ReplyDelegate != null || req.ReplyInterface != null)
					{
						Action invokeReply = new Action(() =>
							{
								SNMPResponse tmpResult = new SNMPResponse();
								// Callbacks get a copy of the request, so user code never sees the
								// live object that later retries or walk steps may change.
								tmpResult.SetInnerRequest(new Request(req));
								if (req.ReplyInterface != null)
								{
									req.ReplyInterface.OnSNMPReply(tmpResult);
								}
								req.ReplyDelegate?.Invoke(tmpResult);
							}
						);

						if (req.Scheduler != null)
						{
							// When the caller captured a scheduler, the callback is posted to it.
							// Otherwise it runs inline on the manager thread, and a slow callback
							// stalls every other reply.
							Task.Factory.StartNew(invokeReply, CancellationToken.None, TaskCreationOptions.None, req.Scheduler);
						}
						else
						{
							invokeReply();
						}
					}
					//need to remeber this request for V3 only multireq
					if (req.Version == 3 && req.Async == false && req.TransID != req.OriginalTransID)
					{
						lock (mgr._colV3Multis)
						{
							mgr._colV3Multis.Add(req.OriginalTransID,req);
						}
					}
				}
				catch (Exception e)
				{
					if (SNMPLog.IsLogEnabled("Error") || SNMPLog.IsLogEnabled("Recv"))
						SNMPLog.LogMessage(new string[] { TraceLevel.Error.ToString(), "Recv" }, "Exception caught in DoReply() \r\n" + e);
				}
				finally
				{
					// The check and the decrement are separate steps, so a concurrent reset by
					// Cancel can leave a stale read. The guard only keeps the count from going
					// below zero in the common case.
					if (mgr._outstandingQueries > 0)
						Interlocked.Decrement(ref mgr._outstandingQueries);

					if (releaseSyncCall)
						req.ReleaseSyncCall();
				}
			}
		}

        internal static void HandleCancel(Request req, SNMPManager mgr)
        {
            if (req != null && mgr != null)
            {
                req.Error = (uint)ErrorCodes.InternalQueryCanceled;
                SNMPManager.DoReply(req, mgr);
            }
        }

        internal static void HandleTimeout(Request req, SNMPManager mgr)
        {
            if (req != null && mgr != null)
            {
                // This flag makes the next recycling tick actually replace the socket. Without a
                // timeout, ShutdownSocket skips recycling unless forced.
                mgr._timeoutOccurred = true;

                if (req.CancelEvent.IsCancellationRequested)
                {
                    HandleCancel(req, mgr);
                    return;
                }
                // We have not sent yet the retries count so try again
                if (req.Retries != 0)
                {
					// Increment the retry counter
					PerfCounters.Instance.IncrementRetriedCount();
					// Each retry uses up one attempt and stretches the timeout by 1.5. For
					// example, 1000 ms becomes 1500 ms, then 2250 ms.
					req.Retries--;
                    // save the result of the multiplication and cast it by int, so that ambiguity can be resolvevd
                    req.Timeout = (int)(req.Timeout * 1.5);
                    // Send the request again and handle the return
                    if (!mgr.SendRequest(ref req))
                    {
                        if (SNMPLog.IsLogEnabled("Error") || SNMPLog.IsLogEnabled("Recv"))
                            SNMPLog.LogMessage(new string[] { TraceLevel.Error.ToString(), "Recv" }, "HandleRecv() unable to send request - Firing reply with error");
                        if (!req.CancelEvent.IsCancellationRequested)
                            SNMPManager.DoReply(req, mgr);
                    }
                }
                else
                {
                    // All dun, set the error and get on with life
                    req.Error = (uint)ErrorCodes.SnmpErrorTimeout;
                    if (!req.CancelEvent.IsCancellationRequested)
						SNMPManager.DoReply(req, mgr);
				}
            }
        }

        internal static void HandleRecv(Request req, SNMPManager mgr)
        {
            bool v3 = false;
            bool has_error = false;

            req.Duration.Stop();

            // Decode the packet data
            v3 = (req.Version == 3);
            // A decode failure is replied to straight away with whatever error Decode set. No
            // retry is made.
            if (!(v3 ? req.DecodeV3() : req.Decode()))
            {
                SNMPManager.DoReply(req, mgr);
                return;
            }

            // Should we handle this behind the scenes
            has_error = (req.PDU.ErrorStatus.NumberValue != 0);
            if (has_error)
            {
                // Set the error and let the users code finish the dance
                if (req.PDU.ErrorStatus.NumberValue < 4294936295 && req.PDU.ErrorStatus.NumberValue > 0)
                    req.Error = (uint)(31000 + req.PDU.ErrorStatus.NumberValue);
                else
                {
                    if (SNMPLog.IsLogEnabled("Error"))
                        SNMPLog.LogMessage(TraceLevel.Error.ToString(), String.Format("Too big or to small req.PDU.ErrorStatus.NumberValue {0} for IP {1}", req.PDU.ErrorStatus.NumberValue, req.IP));
                    req.Error = 31005;
                }
            }

            if (req.CancelEvent.IsCancellationRequested)
            {
                SNMPManager.HandleCancel(req, mgr);
                return;
            }

            // Initial Engine ID retrieval -- Init2 is used for security attack-resistant initial retrieval
            // This catches the state right via the response -- We now know the engine ID of our destination
            //  and can continue the actual request.
            if (v3 && req.Session.State == SNMPv3SessionState.Init2)
            {
                Request getRequest = new Request(req);
                getRequest.PDU.Type = SNMPPDUType.Get;
                getRequest.PDU.ClearVarBinds();
                getRequest.PDU.InitErrorVals();
                // If the follow-up send fails, the session is marked failed and the caller is
                // answered with the copy, so a sync waiter is still released.
                if (!mgr.SendRequest(ref getRequest))
                {
                    req.Session.State = SNMPv3SessionState.DiscoveryFailed;
                    SNMPManager.DoReply(getRequest, mgr);
                }
            }
            else if (v3 && req.Session.State == SNMPv3SessionState.DiscoveryComplete && req.PendingVarBinds != null
                    && req.PendingVarBinds.Count > 0 && !has_error)
            {
                //basically, this will pick up next step after an initial discovery-"get" phase for
                //a multi varbind request.  When the request originates from a v1/v2 request, there
                //will not be the pending varbinds, and the flow should not enter here.
                Request pendingVarBindsRequest = new Request(req);
                for (int i = 0; i < pendingVarBindsRequest.PendingVarBinds.Count; i++)
                {
                    pendingVarBindsRequest.PDU.VarBinds.Add(pendingVarBindsRequest.PendingVarBinds[i]);
                }
                pendingVarBindsRequest.PendingVarBinds.Clear();
                // The original query type is restored because the discovery step ran as a Get.
                pendingVarBindsRequest.AppReqType = req.PendingRequestType;
                pendingVarBindsRequest.SetRequestByte();
                pendingVarBindsRequest.PDU.InitErrorVals();
                if (!mgr.SendRequest(ref pendingVarBindsRequest))
                {
                    req.Session.State = SNMPv3SessionState.DiscoveryFailed;
                    SNMPManager.DoReply(pendingVarBindsRequest, mgr);
                }

            }
            // Handle the walk stuff
            else if (req.AppReqType == SNMPQueryType.Walk)
            {
                // Do we stay in the loop?
                string returnedVarBindOID = req.PDU.GetFirstVarBindObjectString();
                // The walk stops on an error or once the returned OID no longer contains the root
                // OID, meaning the walk has left the subtree. This is a substring test, not a
                // prefix test.
                req.WalkComplete = (has_error || !returnedVarBindOID.Contains(req.WalkOID));
                req.WalkCancel = false;
                // The callback may set WalkCancel to stop early, so the sync waiter is not
                // released until the walk ends.
                SNMPManager.DoReply(req, mgr, false);
                // Test 2 - Walk is complete when an error occurs or end of tree (WalkOID was different from original WalkOID)
                // or all async responses handled
                if (req.WalkCancel || req.WalkComplete)
                {
                    req.ReleaseSyncCall();
                    return;
                }
                // the walk goes on, so this query is still outstanding
                Interlocked.Increment(ref mgr._outstandingQueries);
                // Still walkin' 
                Request nextRequest = new Request(req);
                nextRequest.PDU.ClearVarBinds();

                // GetNext continues from the last OID returned, so each step moves one object
                // forward.
                nextRequest.PDU.AddRequestOIDToVarBindChain(returnedVarBindOID);

                nextRequest.AppReqType = SNMPQueryType.Walk;
                nextRequest.PDU.Type = SNMPPDUType.GetNext;
                if (!mgr.SendRequest(ref nextRequest))
                {
                    // Send the request and see if it went well, else tell the user
                    req.WalkComplete = true;
                    SNMPManager.DoReply(req, mgr);
                }
            }
            else
            {
                // Fire back with a reply
                SNMPManager.DoReply(req, mgr);
            }
        }

        #endregion
        #region SNMP Thread Communications

        private void CheckThread(ref Thread thread, ParameterizedThreadStart callback)
		{
			// The check is repeated inside the lock so two senders cannot both start a thread. A
			// thread that has died is restarted on the next send.
			if (thread==null || (thread.IsAlive==false))
			{
				lock (this)
				{
					if (thread==null || (thread.IsAlive==false))
					{
						thread = new Thread(callback);
						thread.IsBackground = true;
						thread.Start(this);
					}
				}
			}
		}

		private bool SendRequest(ref Request req)
		{
			checkIfDisposed();

			// No request, no thanks?
			if (req == null)
				throw new ArgumentNullException();

			// Whether the request was added to the request collection
			bool added = false;

			// Get the socket we need
			ISNMPSocket s = GetReadySocket();
			if (s == null)
				return false;

			try
			{
				// Make sure we are ready to handle the request
                CheckThread(ref _managerThread, new ParameterizedThreadStart(ManagerThread));
                CheckThread(ref _timeoutThread, new ParameterizedThreadStart(TimeoutThread));

				//Get the request port from the socket, set the request ID 
				//And build the packet
				req.SendingPort = (ushort)s.GetActualPort();
				// A new ID is issued for every send, including retries. OriginalTransID keeps the
				// first one, so a multi-step v3 request can still be correlated.
				req.RequestID = GetNewRequestID();
                if (req.OriginalTransID == 0)
                {
                    req.OriginalTransID = req.RequestID;
                }

				//If we are not able to build the package, and we are async just quit and let it go to the callback
				if ( !req.BuildPacket() )
					return false;

				// Add it to the request collection
				if (req.AppReqType != SNMPQueryType.Trap)
				{
					// Traps expect no reply, so they are not tracked and never get a timeout.
					_colRequests[req.RequestID] = req;
					added = true;
				}

				// Reset the buffer back to the first position
				req.Buffer.CurrentPos = 0;
				req.Duration.Restart();

				// Send the packet
				if (!s.SendData(req.Buffer, req.IP, req.Port))
				{
                    if (SNMPLog.IsLogEnabled("Error"))
                        SNMPLog.LogMessage(TraceLevel.Error.ToString(), "Unable to send packet!");
                    // Setting Error makes the finally block free the slot that was just reserved.
                    req.Error = 102u;	//generic error
                    return false;
				}

				// Time this packet out
				if (req.AppReqType != SNMPQueryType.Trap)
				{
					lock (_timeoutQueue)
					{
						// Watch for timeouts
						_timeoutQueue.Enqueue(
							new RequestTimeoutData
							{
								ID = req.RequestID,
								EndTime = DateTime.UtcNow.AddMilliseconds(req.Timeout)
							});
					}
				}
			}
			catch (Exception SendException)
			{
                if (SNMPLog.IsLogEnabled("Error"))
					SNMPLog.LogMessage(TraceLevel.Error.ToString(), "SendRequest Error: " + SendException.Message);
				return false;
			}
			finally
			{
				// Clean up if we got an error
				if (req.Error != (uint)ErrorCodes.NoError && added)
				{
					_colRequests[req.RequestID] = null;
				}
			}
			return true;
		}

		private ISNMPSocket GetReadySocket()
		{
			var snmpSocket = _socket;
			if (snmpSocket == null || !snmpSocket.IsReady())
			{
				lock (this)
				{
					/* re-check just in case someone created it while we were waiting on the lock... */
					snmpSocket = _socket;
					// Another thread may have re-initialised the socket while this one waited for
					// the lock, so readiness is checked again.
					if (!snmpSocket.IsReady())
					{
						try
						{
							// Received packets are delivered through OnRecvData onto the event
							// queue. Parsing and matching therefore happen on the manager thread.
							if (!snmpSocket.Init(new SNMPSocket.RecvDataDelegate(OnRecvData)))
							{
								ShutdownSocket();
								return null;
							}
						}
						catch (Exception)
						{
							ShutdownSocket();
							return null;
						}

						// The recycling countdown is one-shot and restarts only when a socket is
						// brought up. A socket that is never reinitialised is never recycled.
						if (_socketRecyclingTimer != null)
							_socketRecyclingTimer.Change((int)_socketRecyclingPeriod.TotalMilliseconds, Timeout.Infinite);
					}
				}
			}

			// This returns the socket read before or under the lock. A socket swapped in later by
			// ShutdownSocket is used on the next call.
			return snmpSocket;
		}

		#endregion

		#region Public methods
		/// <summary>
		/// Generates a 2-byte request ID                                               
		/// Never generate 0 as a Request ID, even if it comes up....                   
		/// Unsigned 2 byte wraps from 65535 (0xffff) to 0 (0x0000), so this is a safe  
		/// check.                                                                   
		/// </summary>
		private UInt32 GetNewRequestID()
		{
			// Get the key, have to use locking. Unsigned 2 byte wraps from 65535 (0xffff) to 0 (0x0000)
			UInt32 key = (UInt32)(Interlocked.Increment(ref _requestIDCounter) & 0xFFFF);
			// 0 is never issued. OriginalTransID == 0 means "not yet assigned", and after the
			// 16-bit mask the counter lands on 0 once every 65536 increments.
			while (key == 0)
			{
				key = (UInt32)(Interlocked.Increment(ref _requestIDCounter) & 0xFFFF);
			}

			return key;
		}

		private void AddRequest(CResponse request)
		{
			lock (_eventQueue)
			{
				_eventQueue.Enqueue(request);

				//alert the manager thread that we put a message in the queue
				Monitor.Pulse(_eventQueue);
			}
		}

		private void CleanCollections()
		{
			lock (this)
			{
				lock(_colRequests)
				{
					//clean up the request collection  
					for (int i = 0; i < _colRequests.Length; i++)
					{
						// Pending requests are not removed here. A cancel event is queued for each
						// one so the manager thread clears the slot and fires the reply, keeping
						// that thread the only one that removes entries.
						if (_colRequests[i] != null)
						{
							// We do not lock the request collection in the ManagerThread so pass the error to it
							AddRequest(new CResponse { RequestID = (UInt32)i, IsCanceled = true, TimeStamp = DateTime.UtcNow } );
						}
					}
				}
				// v3 multireqeset collection cleanup
				lock (_colV3Multis)
				{
					_colV3Multis.Clear();
				}
				lock (_timeoutQueue)
				{
                    // Once the queue is emptied, no timeout fires for requests that were
                    // cancelled.
                    _timeoutQueue.Clear();
                }
			}
		}

		//processes a request, and creates the response, including the callback interface which
		//will return the response to the caller and cause cleanup of it by the originator and developer.
		private bool InternalQuery(Request req, bool Async, out Request requestResult)
		{
			bool bRet = false;
			bool incremented = false;

			checkIfDisposed();

			if (req == null)
			{
				throw new ArgumentNullException("req");
			}

			req.Async = Async;

			if (!Async)
			{
				// Sync calls never fire user callbacks. The result is returned from this method
				// instead.
				req.ReplyDelegate = null;
				req.ReplyInterface = null;
			}

			// Validate the destination
			if (req.IP == null || req.Port == 0)
			{
				requestResult = new Request();
				requestResult.Error = (uint)ErrorCodes.WrongArgument;
				return false;
			}

            // Get the byte value of the request type
            if (!req.SetRequestByte())
            {
                requestResult = new Request();
                requestResult.Error = req.Error;
                return false;
            }

			if (req.Version == 3)
			{
                // When the FIPS restriction is on, MD5 v3 authentication is refused before
                // anything is sent.
                if (req.Session.AuthType == SNMPAuth.MD5 && ValteMex.Common.Utility.FIPSHelper.FIPSRestrictionEnabled)
                {
                    requestResult = new Request();
                    requestResult.Error = (uint)ErrorCodes.FipsRestrictedV3MD5Algorithm;
                    return false;
                }
				// Put off varbind processing until later; n multiple PDU requests in this case
				if (req.Session.State != SNMPv3SessionState.DiscoveryComplete && req.PDU.VarBinds.Count > 0)
				{
					req.PendingRequestType = req.AppReqType;
					req.PendingVarBinds = new List<VarBind>();
					foreach(VarBind var in req.PDU.VarBinds)
					{
						req.PendingVarBinds.Add(var);
					}
					req.PDU.VarBinds.Clear();
				}
			}

			//if synchronous use our own callback
			if (!req.Async && req.AppReqType != SNMPQueryType.Trap)
			{
				req.CompleteEvent = new ManualResetEvent(false);
				// TransID comes from the same ID pool as request IDs. When it differs from
				// OriginalTransID, the reply travelled through a v3 multi-step exchange.
				req.TransID = GetNewRequestID();
			}
			// Each request holds the token that was current when it was sent. Cancel swaps in a
			// new source, so later requests are not affected.
			req.CancelEvent = _cancelCancelationTokenSource.Token;

			try
			{
                if (req.AppReqType != SNMPQueryType.Trap)
                {
                    // The outstanding count covers every tracked request until DoReply or the
                    // failure path below decrements it. Traps are not counted.
                    Interlocked.Increment(ref _outstandingQueries);
                    incremented = true;
                }
                if (!SendRequest(ref req))
				{
					if (SNMPLog.IsLogEnabled("Error"))
						SNMPLog.LogMessage("Error" /* TraceLevel.Error.ToString() causes allocations */, "SNMPManager::InternalQuery() unable to send request");

					requestResult = new Request();
					requestResult.Error = req.Error;
					return false;
				}

				// Increment the query counter
				PerfCounters.Instance.IncrementQueryCount();

				if (req.Async == false && req.AppReqType != SNMPQueryType.Trap)
				{
                    using (PerfCounters.Instance.MessureAvgQueryExecutionTime())
                    {
                        //block here waiting on a signal from handlerecv replydelegate that it is done processing this request...
                        //or block ourselves on a signal and have handlerecv signal us when done

                        // Must WaitOne before disposing or it can cause unexpected behavior
                        req.CompleteEvent.WaitOne();
                    }
                    //get our results
                    req.CompleteEvent.Dispose();
					req.CompleteEvent = null;
					req.TimeoutData = null;

					//if the request is a v3 multimessage signal through replydeligate, it will have
					//placed the response in the collection for us.
					if (req.Version == 3 && req.TransID != req.OriginalTransID)
					{
						Request storedRequest = null;
						lock (_colV3Multis)
						{
							// DoReply stored the result of the last exchange under the original
							// ID. Removing it keeps the dictionary from growing.
							if (_colV3Multis.TryGetValue(req.OriginalTransID, out storedRequest))
							{
								_colV3Multis.Remove(req.OriginalTransID);
							}
						}
						if (storedRequest != null)
						{
							requestResult = new Request(storedRequest);
						}
						else
						{
							requestResult = new Request();
							// When no stored result exists, the request error is kept if one was
							// set. Otherwise a generic internal error is returned.
							requestResult.Error = (req.Error != (uint)ErrorCodes.NoError) ? req.Error : (uint)ErrorCodes.InternalQueryError;
							return false;
						}
					}
					else
					{
						//if a v1 or v2 request, copy everything into the new request structure for special handling
						requestResult = new Request(req);	// So many of these incase we reuse the request
					}
				}
				else
				{
					// Async and trap calls return no result object. Their outcome arrives by
					// callback, or not at all for traps.
					requestResult = null;
				}
				bRet = true;
			} 
			finally
			{
				if (!bRet)
				{
                    // The count is only undone if this call incremented it and the send failed. On
                    // success, DoReply is responsible for decrementing it.
                    if (incremented && _outstandingQueries > 0)
                        Interlocked.Decrement(ref _outstandingQueries);
                }
			}

            return bRet;
		}

		/// <summary>
        /// Called to cancel all outstanding queries for sync and async queries.
        /// When called replies get fired back for each request with [SnmpCanceledErr] as the error code</summary>
		public void Cancel()
		{
			checkIfDisposed();

			CancellationTokenSource newSource = new CancellationTokenSource();
			// The source is swapped atomically so new queries take the new token while requests
			// already in flight see the old one cancelled.
			var tempSource = Interlocked.Exchange(ref _cancelCancelationTokenSource, newSource);
			tempSource.Cancel();
			tempSource.Dispose();

			CleanCollections();
            // Replies for the cancelled requests may still decrement afterwards, but the guard in
            // DoReply keeps the count from going below zero.
            Interlocked.Exchange(ref _outstandingQueries, 0);
        }

        #endregion

        #region Recv Procedural Calls
        internal void OnRecvData(ByteBuffer buffer)
        {
			CResponse tmp = new CResponse();
			tmp.IsTimeout = false;
			tmp.data = buffer;
            AddRequest(tmp);
        }

        #endregion

        #region Public API BeginQuery/Query/Async Replaceements

        /// <summary>
        /// This function sends a SNMP request to a remote SNMP agent.  The response
        /// is delivered to the callback interface or delegate of the supplied SNMPRequest object.
        /// </summary>
        public bool BeginQuery(SNMPRequest snmpRequest, bool useDefaultInfo, out int errorNumber, out string errorDescription)
        {
            // A copy is taken before the callbacks are replaced. A retry with a different key
            // algorithm then resends the caller's original settings.
            SNMPRequest snmpRequestCopy = new SNMPRequest(snmpRequest);
            ISNMPReply interfaceCopy = snmpRequest.request.ReplyInterface;
            SNMPReply.ReplyDelegate callbackDelegateCopy = snmpRequest.GetCallbackDelegate();

            // The user's callbacks are swapped for this wrapper so a retry can happen silently.
            // They are restored on the response before the final reply.
            snmpRequest.SetCallbackObject(null);
            snmpRequest.SetCallbackDelegate((SNMPResponse resp) =>
            {
                if (KeyExtensionHelper.ShouldTryDifferentAlgorithm(resp.request.Error, resp.request.Session.SNMPEngineID, resp.request.Session.ExtensionAlgorithm, resp.request.Session.PrivType))
                {
                    snmpRequestCopy.request.Timeout = KeyExtensionHelper.RetryTimeout;
                    // The retry sends the copy, which still has the user's callbacks, so that
                    // reply goes straight to the user.
                    Query(snmpRequestCopy, useDefaultInfo, true);
                }
                else
                {
                    resp.SetCallbackObject(interfaceCopy);
                    resp.SetCallbackDelegate(callbackDelegateCopy);
                    DoReply(resp.request, this);
                }
            });

            SNMPResponse result = Query(snmpRequest, useDefaultInfo, true);

            errorNumber = 0;
            errorDescription = null;
            if (result != null && result.ErrorNumber != 0u)
            {
                errorNumber = (int)result.ErrorNumber;
                errorDescription = result.ErrorDescription;
                return false;
            }
            return true;
        }

        public Task<SNMPResponse> QueryAsync(SNMPRequest request)
        {
            TaskCompletionSource<SNMPResponse> task = new TaskCompletionSource<SNMPResponse>();
            SNMPRequest snmpRequestCopy = new SNMPRequest(request);
            request.SetCallbackDelegate((SNMPResponse resp) =>
            {
                if (KeyExtensionHelper.ShouldTryDifferentAlgorithm(resp.request.Error, resp.request.Session.SNMPEngineID, resp.request.Session.ExtensionAlgorithm, resp.request.Session.PrivType))
                {
                    snmpRequestCopy.request.Timeout = KeyExtensionHelper.RetryTimeout;
                    // The retried copy reports its reply to this task.
                    snmpRequestCopy.SetCallbackDelegate((SNMPResponse retryResp) =>
                    {
                        InspectErrors(request, retryResp);
                        task.SetResult(retryResp);
                    });
                    SNMPResponse retryResult = Query(snmpRequestCopy, false, true);
                    if (retryResult != null && retryResult.ErrorNumber != 0u)
                        task.SetResult(retryResult);
                }
                else
                {
                    InspectErrors(request, resp);
                    task.SetResult(resp);
                }
            });

            SNMPResponse result = Query(request, false, true);

            // An immediate send failure completes the task synchronously. Otherwise the callback
            // completes it later.
            if (result != null && result.ErrorNumber != 0u)
                task.SetResult(result);

            return task.Task;
        }

        public SNMPResponse Query(SNMPRequest request)
        {
            return Query(request, false);
        }

        /// <summary>
        /// This function sends a synchronous SNMP request to an SNMP agent.
        /// The response is returned as a seperate SNMPResponse object.
        /// </summary>
        public SNMPResponse Query(SNMPRequest snmpRequest, bool useDefaultInfo)
        {
            SNMPRequest retryRequest = new SNMPRequest(snmpRequest);

            SNMPResponse result = Query(snmpRequest, useDefaultInfo, false);

            // A sync query is retried at most once, with a different key algorithm, using the
            // untouched copy and a special timeout.
            if(KeyExtensionHelper.ShouldTryDifferentAlgorithm(result.request.Error,result.request.Session.SNMPEngineID,result.request.Session.ExtensionAlgorithm,result.request.Session.PrivType))
            {
                retryRequest.request.Timeout = KeyExtensionHelper.RetryTimeout;
                result = Query(retryRequest, useDefaultInfo, false);
            }
            
            return result;
        }

        private SNMPResponse Query(SNMPRequest snmpRequest, bool useDefaultInfo, bool runAsync)
        {            
            checkIfDisposed();

            if (snmpRequest == null)
                throw new ArgumentNullException("snmpRequest");

            if (snmpRequest.request == null)
                throw new ArgumentNullException("SNMPRequest::Request");

            // Fill out request with non-defaults
            Request request = null;
            if (useDefaultInfo)
            {
                // Default info is copied under its lock because DefaultInfo hands out the same
                // object for callers to edit.
                lock (_defaultInfo)
                {
                    request = new Request(_defaultInfo.request);
                }
                request.FillNonDefaultFields(snmpRequest.request);
            }
            else
            {
                request = new Request(snmpRequest.request);
            }

            // The caller's scheduler is captured so async replies are posted back to it in
            // DoReply.
            request.Scheduler = TaskScheduler.Current;

            // Fill in any missing parts
            Request.FillDefaultFields(request);

            // You must supply an interface or callback delegate if you use the walk type...
            if (request.AppReqType == SNMPQueryType.Walk && request.ReplyInterface == null && request.ReplyDelegate == null)
            {
                request.Error = (uint)ErrorCodes.WalkWithoutCallback;
                SNMPResponse errorResponse = new SNMPResponse();
                errorResponse.SetInnerRequest(request);
                return errorResponse;
            }

            Request req = null;
            bool ret = InternalQuery(request, runAsync, out req);

            if (req != null)
            {
                if (!runAsync)
                {
                    SNMPResponse result = new SNMPResponse();
                    result.SetInnerRequest(req);
                    InspectErrors(snmpRequest, result);
                    return result;
                }
            }
            else
            {
                if (!ret)
                {
                    // A failed async send returns this error and no callback is fired.
                    return new SNMPResponse() { request = { Error = (uint)ErrorCodes.InternalQueryCanceled, ExtraError = "Internal Error - SNMPManager::InternalQuery()" } };
                }
            }

            if (!runAsync)
                return new SNMPResponse();

            return null;
        }

        private void InspectErrors(SNMPRequest request, SNMPResponse response)
        {
            if (response != null && request != null)
            {
                // calculate snmp query counters
                if (response.ErrorNumber != 0)
                {
                    if (response.ErrorNumber == (uint)ErrorCodes.SnmpErrorTimeout)
                        PerfCounters.Instance.IncrementSnmpTimeoutCount();
                    PerfCounters.Instance.IncrementErrorCount();
                }

                // Requested OIDs that are missing or returned in a different count are recorded in
                // the performance counters.
                if (response.OIDs == null && request.OIDs != null)
                {
                    PerfCounters.Instance.IncrementMissingOidCount();
                }
                else if ((response.OIDs != null && request.OIDs != null) && (response.OIDs.Count != request.OIDs.Count))
                {
                    PerfCounters.Instance.IncrementMissingOidCount();
                }
            }
        }

        #endregion

        #region Public Properties
        /// <summary>This value represents the current outstanding query count.</summary>
        public int OutstandingQueries
		{
			get
			{
				checkIfDisposed();
				return _outstandingQueries;
			}
		}

		/// <summary>
		/// Get the default info
		/// </summary>
		/// <returns>The default "info" data structure</returns>
		public SNMPRequest DefaultInfo
		{
			get
			{
				checkIfDisposed();
				return _defaultInfo;
			}
		}
		#endregion

		#region IDisposable Members
		/// <summary>Implements Dispose</summary>
		public virtual void Dispose()
		{
			DoDispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Disposes SNMP objects</summary>
		private void DoDispose(bool disposing)
		{
			if (!_disposed)
			{
				try
				{
                    // Cancel runs before the threads stop so pending requests get their cancel
                    // events queued. The quit check in the manager loop then drops any not yet
                    // handled.
                    lock (this)
					{
						if (disposing)
						{
							Cancel();

							if (_refreshSocketSettingTimer != null)
							{
								_refreshSocketSettingTimer.Dispose();
								_refreshSocketSettingTimer = null;
							}

							if (_socketRecyclingTimer != null)
							{
								_socketRecyclingTimer.Dispose();
								_socketRecyclingTimer = null;
							}

							if (_socketKeepAliveTimer != null)
							{
								_socketKeepAliveTimer.Dispose();
								_socketKeepAliveTimer = null;
								// MaxValue disposes every orphan socket regardless of its expiry.
								DisposeOrphanSockets(DateTime.MaxValue);
							}

						}
					}
					if (disposing)
					{
						// Setting quit and then pulsing wakes the manager thread so it can see
						// the flag. The timeout thread wakes from its WaitOne on the same
						// token.
						_quitCancelationTokenSource.Cancel();
						lock (_eventQueue)
						{
							Monitor.Pulse(_eventQueue);
						}

						if (_managerThread != null && _managerThread.ThreadState != System.Threading.ThreadState.Unstarted)
						{
							_managerThread.Join();
						}
						if (_timeoutThread != null && _timeoutThread.ThreadState != System.Threading.ThreadState.Unstarted)
						{
							_timeoutThread.Join();
						}

						lock (this)
						{
							if (_socket != null)
							{
								_socket.Dispose();
								_socket = null;
							}
						}

						_quitCancelationTokenSource.Dispose();
						_cancelCancelationTokenSource.Dispose();

						_colRequests = null;
						_colV3Multis = null;
						_eventQueue = null;
						_timeoutQueue = null;
					}
				}
				finally
				{
					// The object is marked disposed even if teardown throws, so a second Dispose
					// never retries partial cleanup.
					_disposed = true;
				}
			}
		}

		/// <summary>
		/// Verifies is the object has been disposed calling
		/// <b>ObjectDisposedException</b> if so.
		/// </summary>
		private void checkIfDisposed()
		{
			if (_disposed)
				throw new ObjectDisposedException("SNMPManager");
        }
		/// <summary>Flag to signify that we've called Dispose</summary>
		private bool _disposed = false;
		#endregion

		#region Socket Recycling
		private void ShutdownSocket()
		{
			if (SNMPLog.IsLogEnabled("Verbose"))
				SNMPLog.LogMessage(TraceLevel.Verbose.ToString(), "Shuttingdown socket on port");

			lock (this)
			{
				var oldSocket = _socket;

				// Do not recycle socket if there are no timeouts that might came up with SocketException
				if (_timeoutOccurred == false && _socketRecyclingForce == false)
				{
					if (SNMPLog.IsLogEnabled("Verbose"))
						SNMPLog.LogMessage(TraceLevel.Verbose.ToString(), "Shuttingdown socket on port skipped");

					if (_socketRecyclingTimer != null)
						_socketRecyclingTimer.Change((int)_socketRecyclingPeriod.TotalMilliseconds, Timeout.Infinite);
					return;
				}

				_timeoutOccurred = false;
				// New sends go to the new socket at once. The old one may still receive replies to
				// requests it sent.
				_socket = _socketFactory.CreateSocket();
				if (_socketKeepAliveTimer != null)
				{
					// Keep the old socket alive for a while to be able to handle all incomming packets
					lock (_orphanSockets)
					{
						// The old socket stays open for the keep-alive period so late replies
						// still reach OnRecvData. After that, the one-second sweep disposes it.
						_orphanSockets.Enqueue(new OrphanSocket(DateTime.UtcNow.Add(_socketKeepAlivePeriod), oldSocket));
					}
				}
				else
				{
					oldSocket.Dispose();
				}
			}
		}

        private void DisposeOrphanSockets(object state)
        {
			DisposeOrphanSockets(DateTime.UtcNow);
		}

		private void DisposeOrphanSockets(DateTime now)
        {
			lock (_orphanSockets)
			{
				while (true)
				{
					// Make sure we have at least one item 
					if (_orphanSockets.Count == 0)
						break;

					var oldSocket = _orphanSockets.Peek();
					// The queue is filled in expiry order with a fixed period, so the first entry
					// that has not expired ends the sweep.
					if (oldSocket.Expiration > now)
						break;

					oldSocket = _orphanSockets.Dequeue();

					if (SNMPLog.IsLogEnabled("Verbose"))
						SNMPLog.LogMessage(TraceLevel.Verbose.ToString(), $"Shuttingdown socket on port {oldSocket.Socket.GetActualPort()}");

					oldSocket.Socket.Dispose();
				}
			}
        }

        private void RefreshSocketRecycling(object state)
        {
            TimeSpan newRecycling = GetSocketRecyclingInterval();
			TimeSpan newKeepAlive = GetSocketKeepAliveInterval();
			lock (this)
            {
                TimeSpan oldRecycling = _socketRecyclingPeriod;
                _socketRecyclingPeriod = newRecycling;
                _socketKeepAlivePeriod = newKeepAlive;
                // An unchanged period does nothing. The keep-alive timer is therefore only created
                // when the recycling period changes.
                if (oldRecycling == _socketRecyclingPeriod)
                    return;

                // An interval of 0 turns recycling off. The keep-alive timer and any orphans are
                // left to Dispose.
                if (_socketRecyclingPeriod == TimeSpan.Zero)
                {
                    // New value is 0 => stops recycling
                    if (_socketRecyclingTimer != null)
                    {
                        _socketRecyclingTimer.Dispose();
                        _socketRecyclingTimer = null;
                    }
                    return;
                }

                if (_socketRecyclingTimer == null)
                {
                    _socketRecyclingTimer = new Timer(delegate { ShutdownSocket(); }, this, Timeout.Infinite, Timeout.Infinite);
                }

                // The countdown only starts for a ready socket. Otherwise GetReadySocket starts it
                // once the socket is initialised.
                if (_socket.IsReady())
                    _socketRecyclingTimer.Change((int)_socketRecyclingPeriod.TotalMilliseconds, Timeout.Infinite);

				if (_socketKeepAlivePeriod != TimeSpan.Zero && _socketKeepAliveTimer == null)
				{
					// Clean orphan sockets every second
					_socketKeepAliveTimer = new Timer(DisposeOrphanSockets, null, 1000, 1000);
				}
			}
        }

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

		#endregion

		#region Configuration

		internal static int GetDefaultMaximumReceiveBufferSize()
		{
			return int.Parse(GetConfiguration("SNMP_MaximumReceiveBufferSize", "65507"));
		}

		private static string GetConfiguration(string tag, string defaultValue)
		{
			const string REG_PATH = @"Software\ValteMex.Net\SWNetPerfMon\Settings";
			const string REG_PATH_WOW3264_NODE = @"Software\Wow6432Node\ValteMex.Net\SWNetPerfMon\Settings";

			string regPath = REG_PATH;
			// In a 64-bit process the settings are read from the Wow6432Node path.
			if (IntPtr.Size == 8)
				regPath = REG_PATH_WOW3264_NODE;

			using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(regPath))
			{
				if (rkey != null)
				{
					try
					{
						return rkey.GetValue(tag, defaultValue) as string ?? defaultValue;
					}
					catch (Exception e)
					{
						SNMPLog.LogMessage(TraceLevel.Error.ToString(), $"Can't read configuration [{tag}], {e}");
					}
				}
				else
				{
					SNMPLog.LogMessage(TraceLevel.Verbose.ToString(), $"Registry path doesn't exists [{regPath}]");
				}
			}

			return defaultValue;
		}

		private static TimeSpan GetSocketRecyclingInterval()
		{
			const string defaultValue = "30";
			string s = GetConfiguration("SNMP_SocketRecyclingInterval", defaultValue);
			int val = 0;
			if (!Int32.TryParse(s, out val))
			{
				SNMPLog.LogMessage(TraceLevel.Error.ToString(), "SNMP_SocketRecyclingInterval is incorrect [" + s + "]. Default value will be used");
				val = int.Parse(defaultValue);
            }
			
			// .NET performance library counters reads from pool of windows sockets every 10s.
			// We have to guarantee that the socket (either from windows socket pool or from our singleton) is available for 10 seconds from last usage.
            const int minVal = 10;
			// 0 is allowed because it disables recycling. Values from 1 to 9 are raised to 10.
			if (val != 0 && val < minVal)
			{
				SNMPLog.LogMessage(TraceLevel.Error.ToString(), $"SNMP_SocketRecyclingInterval is too low [{val}]. Minimum value {minVal} will be used");
				val = minVal;
			}

            if (SNMPLog.IsLogEnabled("Verbose"))
				SNMPLog.LogMessage(TraceLevel.Verbose.ToString(), $"SNMP_SocketRecyclingInterval is [{val}] ");

			return TimeSpan.FromSeconds(val);
		}

		private static TimeSpan GetSocketKeepAliveInterval()
		{
			const string defaultValue = "10";
			string s = GetConfiguration("SNMP_SocketKeepAliveInterval", defaultValue);
			int val = 0;
			if (!Int32.TryParse(s, out val))
			{
				SNMPLog.LogMessage(TraceLevel.Error.ToString(), "SNMP_SocketKeepAliveInterval is incorrect [" + s + "]. Default value will be used");
				val = int.Parse(defaultValue);

			}
			if (SNMPLog.IsLogEnabled("Verbose"))
				SNMPLog.LogMessage(TraceLevel.Verbose.ToString(), $"SNMP_SocketKeepAliveInterval is [{val}] ");

			return TimeSpan.FromSeconds(val);
		}

		#endregion
	}
}
