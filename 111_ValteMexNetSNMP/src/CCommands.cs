namespace ValteMex.Net.SNMP
{
  using System;
  using System.Net;
  using System.Net.Sockets;
  using System.Threading;
  using ValteMex.Logging;
  using ValteMex.Net.SNMP;
  using System.Collections.Generic;

  internal class RequestTimeoutData
  {
    public uint ID;
    public DateTime EndTime;
  }

  internal class RequestDuration
  {
    public const long NO_RESPONSE = -1L;
    public const long NOT_MEASURED = -2L;

    private long ticks;
    private System.Diagnostics.Stopwatch timer;
    private bool ticksExplicitlySet;

    public RequestDuration(bool measureDuration)
    {
      if (measureDuration)
        timer = new System.Diagnostics.Stopwatch();

      ticks = NOT_MEASURED;
    }

    /// <summary>
    /// The copy gets a fresh stopwatch rather than the source's running one, so timing starts over
    /// on the next Restart while ticks and the restart count carry across.
    /// </summary>
    public RequestDuration(RequestDuration duration)
    {
      if (duration.MeasuringEnabled)
        timer = new System.Diagnostics.Stopwatch();

      this.ticks = duration.ticks;
      this.ticksExplicitlySet = duration.ticksExplicitlySet;
      this.RestartedCount = duration.RestartedCount;
    }

    public bool MeasuringEnabled
    {
      get { return timer != null; }
    }

    /// <summary>
    /// The duration in ticks.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">The duration measuring wasn't enabled.</exception>
    public long Ticks
    {
      get
      {
        // With measuring disabled, reading throws unless the ticks were set explicitly (on this
        // duration or on the one it was copied from).
        if (!MeasuringEnabled && !ticksExplicitlySet)
          throw new InvalidOperationException("Duration measuring wasn't enabled.");

        return ticks;
      }
      set
      {
        ticksExplicitlySet = true;
        ticks = value;
      }
    }

    public int RestartedCount { get; private set; }

    /// <summary>
    /// Sets <see cref="Ticks"/> to <see cref="NO_RESPONSE"/>.
    /// </summary>
    public void Restart()
    {
      // Ticks reads NO_RESPONSE from the restart until Stop is called, so a request that never
      // gets a reply keeps reporting NO_RESPONSE.
      ticks = NO_RESPONSE;
      RestartedCount++;

      // Without a stopwatch the restart count and NO_RESPONSE marker still change, but no time is
      // measured.
      if (!MeasuringEnabled)
        return;

      timer.Reset();
      timer.Start();
    }

    public void Stop()
    {
      if (!MeasuringEnabled)
        return;

      timer.Stop();
      // Stop leaves ticks untouched when measuring is disabled, so it keeps whatever value Restart
      // or the setter left.
      ticks = timer.Elapsed.Ticks;
    }
  }

  /// <summary>
  /// SNMP Reply class, not usually used although it exists to be an example on how to implement you own reply listener
  /// </summary>
  public class SNMPReply
  {
    /// <summary>
    /// Default constructor for SNMP responses
    /// </summary>
    public SNMPReply()
    {
    }

    /// <summary>
    /// Wrapper for SNMPResponse delegate
    /// </summary>
    public delegate void ReplyDelegate(SNMPResponse response);
  }

  /// <summary>
  /// Internal Class representing a CResponse
  /// </summary>
  internal class CResponse
  {
    /// <summary>
    /// Internal flag representing if the response is a timeout
    /// </summary>
    public bool IsTimeout;
    /// <summary>
    /// Internal flag representing if the request was canceled
    /// </summary>
    public bool IsCanceled;
    /// <summary>
    /// Internal ID represetting original request ID
    /// </summary>
    public uint RequestID;
    /// <summary>
    /// Internal ByteBuffer representing the reply received in bytes
    /// </summary>
    public ByteBuffer data;
    /// <summary>
    /// TimeStamp of the response
    /// </summary>
    public DateTime TimeStamp;

    /// <summary>
    /// Internal default constructor of response obtained via SNMP
    /// </summary>
    public CResponse()
    {
      // Uses UTC so timestamps compare correctly across time zone or daylight changes.
      this.TimeStamp = DateTime.UtcNow;
    }
  }

  /// <summary>
  /// Class representing SNMP Request
  /// </summary>
  public class SNMPRequestBase
  {
    internal Request request;
    /// <summary>
    /// A collection of object identifiers in the current request
    /// </summary>
    protected COIDs oids;
    /// <summary>
    /// The current SNMPv3 session this request will use
    /// </summary>
    protected CV3SessionHandle sessionHandle;

    public SNMPRequestBase()
      : this(false)
    {
    }

    public SNMPRequestBase(bool measureDuration)
    {
      request = new Request(measureDuration);
      oids = new COIDs();
      oids.SetInnerRequest(this.request);
    }

    /// <summary>
    /// A null source or one without a request yields a default request, so cloning never fails on
    /// an empty source.
    /// </summary>
    public SNMPRequestBase(SNMPRequestBase requestBase)
    {
      if (requestBase != null && requestBase.request != null)
        request = new Request(requestBase.request);
      else
        request = new Request();
      // The clone gets its own list bound to the copied request, so changes to its OIDs do not
      // reach the source's list object.
      oids = new COIDs();
      oids.SetInnerRequest(request);
    }

    private void checkAll()
    {
      checkRequest();
    }

    /// <summary>
    /// Checks if a request is present in the current SNMPRequestBase
    /// </summary>
    private void checkRequest()
    {
      if (request == null)
        throw new InvalidOperationException();
    }

    /// <summary>
    /// TimeStamp of request
    /// </summary>
    public DateTime TimeStamp
    {
      get
      {
        checkAll();

        DateTime retval;
        lock (this)
        {
          retval = request.TimeStamp;
        }
        return retval;
      }
    }

    /// <summary>
    /// The SNMPv3 Session handle for this request
    /// </summary>
    public CV3SessionHandle SessionHandle
    {
      get
      {
        checkAll();

        CV3SessionHandle retval;
        lock (this)
        {
          if (sessionHandle == null)
            sessionHandle = new CV3SessionHandle();
          // The shared handle is refreshed from the request each time so it reflects a session
          // assigned through the setter.
          sessionHandle.SetInternalSession(request.Session);
          retval = sessionHandle;
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          // A null handle is ignored and leaves the current session in place.
          if (value != null)
            request.Session = value.GetInternalSession();
        }
      }
    }

    /// <summary>
    /// IP Address of request as a string
    /// </summary>
    public string IPAddress
    {
      get
      {
        checkAll();

        string retval;
        lock (this)
        {
          retval = request.IP.ToString();
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.IP = System.Net.IPAddress.Parse(value);
        }
      }
    }

    /// <summary>
    /// IP Address of request
    /// </summary>
    public System.Net.IPAddress IP
    {
      get
      {
        checkAll();

        System.Net.IPAddress retval;
        lock (this)
        {
          retval = request.IP;
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.IP = value;
        }
      }
    }

    /// <summary>
    /// The port that the request will be sent to
    /// </summary>
    public int TargetPort
    {
      get
      {
        checkAll();

        int retval = 0;
        lock (this)
        {
          retval = request.Port;
        }
        // Each getter with a not-set marker substitutes the library default, so callers never see
        // the marker value itself.
        if (retval == RequestNotSets.Port)
          retval = RequestDefaults.Port;
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          // The cast keeps only the low 16 bits, so values outside 0 to 65535 wrap silently; for
          // example 65536 becomes 0.
          request.Port = (ushort)value;
        }
      }
    }

    /// <summary>
    /// The Query type of a request
    /// </summary>
    public SNMPQueryType QueryType
    {
      get
      {
        checkAll();

        SNMPQueryType retval = SNMPQueryType.NotSet;
        lock (this)
        {
          retval = request.AppReqType;
        }
        if (retval == RequestNotSets.QueryType)
          retval = RequestDefaults.QueryType;
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.AppReqType = value;
        }
      }
    }

    /// <summary>
    /// Retreives the ID of the request
    /// </summary>
    public uint RequestID
    {
      get
      {
        checkAll();

        uint retval;
        lock (this)
        {
          retval = request.RequestID;
        }
        return retval;
      }
    }

    /// <summary>
    /// Sets the max repetitions for a Message
    /// </summary>
    public int MaxReps
    {
      get
      {
        checkAll();

        int retval = 0;
        lock (this)
        {
          retval = request.MaxReps;
        }
        if (retval == RequestNotSets.MaxReps)
          retval = RequestDefaults.MaxReps;
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          // Only the upper bound is clamped to 255; negative values are stored unchanged.
          request.MaxReps = Math.Min(value, 255);
        }
      }
    }

    /// <summary>
    /// Sets the non repeaters for the request
    /// </summary>
    public int NonRepeaters
    {
      get
      {
        checkAll();

        int retval = 0;
        lock (this)
        {
          retval = request.NonRepeaters;
        }
        if (retval == RequestNotSets.NonRepeaters)
          retval = RequestDefaults.NonRepeaters;
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.NonRepeaters = Math.Min(value, 255);
        }
      }
    }

    /// <summary>
    /// Sets the SNMP Error Status
    /// </summary>
    public int SNMPErrorStatus
    {
      get
      {
        checkAll();

        int retval;
        lock (this)
        {
          retval = (int)request.PDU.ErrorStatus.NumberValue;
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.PDU.ErrorStatus.NumberValue = value;
        }
      }
    }

    /// <summary>
    /// Sets the SNMP Error Index
    /// </summary>
    public int SNMPErrorIndex
    {
      get
      {
        checkAll();

        int retval;
        lock (this)
        {
          retval = (int)request.PDU.ErrorIndex.NumberValue;
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.PDU.ErrorIndex.NumberValue = value;
        }
      }
    }

    /// <summary>
    /// The Source port of a request
    /// </summary>
    public int SourcePort
    {
      get
      {
        checkAll();

        int retval = 0;
        lock (this)
        {
          retval = request.SendingPort;
        }
        if (retval == RequestNotSets.SendingPort)
          retval = RequestDefaults.SendingPort;
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.SendingPort = value;
        }
      }
    }

    /// <summary>
    /// The Target NodeID
    /// </summary>
    public string NodeID
    {
      get
      {
        checkAll();

        string retval;
        lock (this)
        {
          retval = request.NodeId;
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.NodeId = value;
        }
      }
    }

    /// <summary>
    /// The Description of an error if it occurs
    /// </summary>
    public string ErrorDescription
    {
      get
      {
        checkAll();

        string retval;
        lock (this)
        {
          retval = request.ErrorDescription;
        }
        return retval;
      }
    }

    /// <summary>
    /// The error number of the request
    /// </summary>
    public uint ErrorNumber
    {
      get
      {
        checkAll();

        uint retval;
        lock (this)
        {
          retval = request.Error;
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.Error = value;
        }
      }
    }

    /// <summary>
    /// Complete flag incicating walk is complete
    /// </summary>
    public bool WalkComplete
    {
      get
      {
        checkAll();

        bool retval;
        lock (this)
        {
          retval = request.WalkComplete;
        }
        return retval;
      }
    }

    /// <summary>
    /// Cancel Walk flag
    /// </summary>
    public bool CancelWalk
    {
      get
      {
        checkAll();

        bool retval;
        lock (this)
        {
          retval = request.WalkCancel;
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.WalkCancel = value;
        }
      }
    }

    /// <summary>
    /// Target port of a SNMP Trap
    /// </summary>
    public int TrapTargetPort
    {
      get
      {
        checkAll();

        lock (this)
        {
          if (request.TrapTargetPort != RequestNotSets.TrapTargetPort)
            return request.TrapTargetPort;
        }
        return RequestDefaults.TrapTargetPort;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.TrapTargetPort = value;
        }
      }
    }

    /// <summary>
    /// The Community of a request
    /// </summary>
    public string Community
    {
      get
      {
        checkAll();

        string retval;
        lock (this)
        {
          retval = request.Community;
        }
        return retval;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.Community = value;
        }
      }
    }

    /// <summary>
    /// Timeout for a request
    /// </summary>
    public TimeSpan Timeout
    {
      get
      {
        checkAll();

        int retval = 0;
        lock (this)
        {
          retval = request.Timeout;
          // The not-set check happens inside the lock, so the default substitution sees the same
          // value that was read.
          if (request.Timeout == RequestNotSets.Timeout)
            retval = RequestDefaults.Timeout;
        }
        return TimeSpan.FromMilliseconds(retval);
      }
      set
      {
        checkAll();

        lock (this)
        {
          // Fractions of a millisecond are dropped; for example 1.9 ms is stored as 1.
          request.Timeout = (int)value.TotalMilliseconds;
        }
      }
    }

    /// <summary>
    /// Number of Retries for a request
    /// </summary>
    public int Retries
    {
      get
      {
        checkAll();

        lock (this)
        {
          if (request.Retries != RequestNotSets.Retries)
            return request.Retries;
        }
        return RequestDefaults.Retries;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.Retries = value;
        }
      }
    }

    /// <summary>
    /// The SNMP Version of the Request / Reply
    /// </summary>
    public int SNMPVersion
    {
      get
      {
        checkAll();

        int retval = 0;
        lock (this)
        {
          retval = request.Version;
        }
        if (retval == RequestNotSets.Version)
          retval = RequestDefaults.Version;
        // The stored version is zero-based for 1 and 2 but stores 3 as itself, so 0 maps to 1, 1
        // to 2 and 3 stays 3.
        if (retval != 3)
          retval++;
        return retval;
      }
      set
      {
        checkAll();

        // Values outside 1 to 3 fall back to version 2, which is then stored as 1; for example 5
        // becomes 2 and is stored as 1, while 3 is stored as 3.
        if (value < 1 || value > 3)
          value = 2;
        if (value != 3)
          value--;
        lock (this)
        {
          request.Version = value;
        }
      }
    }

    /// <summary>
    /// The collection of OIDs contained in this request
    /// </summary>
    public COIDs OIDs
    {
      get
      {
        checkAll();

        lock (this)
        {
          // The list is re-pointed at the current request on every read, so it follows a request
          // swapped in through SetInnerRequest.
          oids.SetInnerRequest(request);
        }
        return oids;
      }
      set
      {
        // The setter calls neither checkAll nor the lock, and clears first, so passing the list's
        // own collection empties it before copying; a null value throws after the clear.
        this.oids.Clear();
        foreach (COID o in value)
          this.oids.AddOID(o);
      }
    }

    /// <summary>
    /// Sets a user defined object to the request which can be sent
    /// along with the request
    /// </summary>
    public object UserObject
    {
      get
      {
        checkAll();

        object uo;
        lock (this)
        {
          uo = request.UserObject;
        }
        return uo;
      }
      set
      {
        checkAll();

        lock (this)
        {
          request.UserObject = value;
        }
      }
    }

    /// <summary>
    /// Creates a COM style callback object for SNMPv1 / SNMPv2 Requests
    /// </summary>
    /// <param name="replyInterface">This interface will be
    /// used to process replies and timeouts</param>
    public void SetCallbackObject(ISNMPReply replyInterface)
    {
      checkAll();

      lock (this)
      {
        request.ReplyInterface = replyInterface;
      }
    }

    /// <summary>
    /// Creates a delegate callback object for SNMPv1/SNMPv2c Requests
    /// </summary>
    /// <param name="replyDelegate">This delegate will
    /// be used to process replies and timeouts</param>
    public void SetCallbackDelegate(SNMPReply.ReplyDelegate replyDelegate)
    {
      checkAll();

      lock (this)
      {
        request.ReplyDelegate = replyDelegate;
      }
    }
    /// <summary>
    /// This reads under the same lock as the setter but skips checkAll, so it returns null rather
    /// than throwing when no delegate is present.
    /// </summary>
    internal SNMPReply.ReplyDelegate GetCallbackDelegate()
    {
      SNMPReply.ReplyDelegate replyDelegate;
      lock (this)
      {
        replyDelegate = request.ReplyDelegate;
      }
      return replyDelegate;
    }
    /// <summary>
    /// Clones an existing request object
    /// </summary>
    public SNMPRequestBase Clone()
    {
      return new SNMPRequestBase(this);
    }
    /// <summary>
    /// Swapping the request does not rebind the existing OID list until the OIDs getter is next
    /// read.
    /// </summary>
    internal void SetInnerRequest(Request req)
    {
      lock (this)
      {
        request = req;
      }
    }
  }

  /// <summary>
  /// Class used to iterate through OIDs
  /// </summary>
  public class OIDIndexer
  {
    private int index;
    private COIDs oids;
    private int changeCount;

    /// <summary>
    /// Retrieves the current COID from the list
    /// </summary>
    public COID Current
    {
      get
      {
        COID retval;
        lock (this.oids)
        {
          // Any add or clear on the list after this indexer was created bumps the list's change
          // count, and every access then throws instead of reading a shifted list.
          if (this.changeCount != this.oids.changeCount)
            throw new InvalidOperationException(
              "OIDs have changed since last call");

          // Index is -1 before the first MoveNext and equals Count after the last one, so both
          // ends throw here.
          if (this.index > -1 && this.index < this.oids.Count)
            retval = this.oids.Item(index);
          else
            throw new IndexOutOfRangeException();
        }
        return retval;
      }
    }

    /// <summary>
    /// Resets the OID internal indexes
    /// </summary>
    public void Reset()
    {
      lock (this.oids)
      {
        if (this.changeCount != this.oids.changeCount)
          throw new InvalidOperationException();
        this.index = -1;
      }
    }

    /// <summary>
    /// Moves to the next index
    /// </summary>
    public bool MoveNext()
    {
      lock (this.oids)
      {
        if (this.changeCount != this.oids.changeCount)
          throw new InvalidOperationException();
        this.index++;
      }
      // Count is read outside the lock, so a concurrent change between the increment and this read
      // can make the result stale; the next call will detect the change and throw.
      return (this.index < this.oids.Count);
    }

    internal OIDIndexer()
    {
      index = -1;
    }
    internal OIDIndexer(COIDs OIDs)
    {
      index = -1;
      oids = OIDs;
      changeCount = OIDs.changeCount;
    }
  }

  /// <summary>
  /// Class representing a COM style list of OIDs
  /// </summary>
  public class COIDs
  {
    internal int changeCount;
    private Request request;

    public COIDs()
    {
    }

    /// <summary>
    /// Retrieves a COID at a specified index from the list
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("OtherItemFunc")]
    public COID this[int index]
    {
      get
      {
        return Item(index);
      }
    }

    private void checkRequest()
    {
      // A list with no request gets its own empty one, so reads on a detached list report zero
      // items instead of failing.
      if (request == null)
        request = new Request();
    }
    /// <summary>
    /// Retrieves a COID at a specified index from the list
    /// </summary>
    public COID Item(int index)
    {
      COID oid = null;
      checkRequest();
      // A negative index is not caught here and reaches the variable binding list directly; an
      // index at or past Count returns null instead of throwing.
      if (index < request.PDU.VarBinds.Count)
      {
        VarBind v;
        lock (this)
        {
          v = request.PDU.VarBinds[index];
          // Each call wraps the stored binding in a new COID, so callers get a fresh wrapper over
          // the same binding every time.
          oid = new COID();
          oid.SetInnerVarBind(v);
        }
      }
      return oid;
    }

    /// <summary>
    /// The count of OIDs in the list
    /// </summary>
    public int Count
    {
      get
      {
        checkRequest();
        return request.PDU.VarBinds.Count;
      }
    }

    /// <summary>
    /// Includes an OID in the list of OIDs
    /// </summary>
    /// <param name="OIDToAdd">
    /// The COID object to include in the OID List</param>
    public void AddOID(COID OIDToAdd)
    {
      checkRequest();

      if (OIDToAdd == null)
        throw new ArgumentNullException("OIDToAdd");

      lock (this)
      {
        // Bumping the count before the change invalidates any live indexer even if the add itself
        // throws.
        this.changeCount++;
        this.request.PDU.VarBinds.Add(OIDToAdd.VarBind);
      }
    }

    /// <summary>
    /// Clears the list of OIDs
    /// </summary>
    public void Clear()
    {
      checkRequest();

      lock (this)
      {
        this.changeCount++;
        this.request.PDU.VarBinds.Clear();
      }
    }

    /// <summary>
    /// Adds a string formatted OID to the list
    /// </summary>
    /// <param name="OID">The OID to add</param>
    public void Add(string OID)
    {
      // A plain OID is added with an empty value of type Null, the form used for queries that only
      // name the object.
      this.Add(OID, "", SNMPValueType.Null);
    }

    /// <summary>
    /// Adds a string formatted ID with a user defined value to the list
    /// </summary>
    /// <param name="OID">The OID to add</param>
    /// <param name="value">The value to associate with the OID</param>
    public void Add(string OID, string value)
    {
      // An empty value is sent as Null, like the one-argument Add; any other value as an octet string.
      this.Add(OID, value, string.IsNullOrEmpty(value) ? SNMPValueType.Null : SNMPValueType.OctetString);
    }

    /// <summary>
    /// Adds a string formatted ID with user defined value type and value to the list
    /// </summary>
    /// <param name="OID">The OID to add</param>
    /// <param name="value">The value to associate with the OID</param>
    /// <param name="valueType">The value type to associate with the value</param>
    public void Add(string OID, string value, SNMPValueType valueType)
    {
      checkRequest();

      if (OID == null)
        throw new ArgumentNullException("OID");
      if (value == null)
        throw new ArgumentNullException("value");

      lock (this)
      {
        this.changeCount++;
        this.request.PDU.VarBinds.Add(new VarBind(new TLV(OID, SNMPValueType.ObjectIdentifier), new TLV(value, valueType)));
      }
    }
    /// <summary>
    /// Returns an indexer over the OIDs
    /// </summary>
    public OIDIndexer GetEnumerator()
    {
      return new OIDIndexer(this);
    }

    internal void SetInnerRequest(Request request)
    {
      lock (this)
      {
        this.request = request;
      }
    }
  }

  internal class TimeoutData : IDisposable
  {
    internal uint xid;
    internal System.Threading.Timer timer;
    internal bool V3;
    internal SNMPManager control;
    internal DateTime endTime;
    internal System.Threading.ManualResetEvent cancelEvent;
    private bool disposed;

    internal TimeoutData()
    {
    }

    internal TimeoutData(uint xid)
    {
      this.xid = xid;
    }

    ~TimeoutData()
    {
      DoDispose(false);
    }

    public virtual void Dispose()
    {
      DoDispose(true);
      System.GC.SuppressFinalize(this);
    }

    private void DoDispose(bool disposing)
    {
      // The flag is set even when the first call came from the finalizer, so a later Dispose will
      // not release the timer.
      if (!disposed)
        if (disposing && this.timer != null)
        {
          this.timer.Dispose();
        }
      disposed = true;
    }

    private void checkIfDisposed()
    {
      if (disposed)
        throw new ObjectDisposedException("TimeoutData");
    }
  }
}
