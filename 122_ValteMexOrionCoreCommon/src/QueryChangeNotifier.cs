/*
 * Polls a SQL query on a background thread and raises OnQueryChanged with the keys of rows that
 * appeared, changed or disappeared since the previous poll. Each row is identified by the value at
 * KeyColumnIndex and fingerprinted by a hash of all its column values, and the thread keeps the
 * last key-to-hash map between polls. SqlQuery must be set before Start. Stop signals and joins
 * the thread, while QueryNow cuts the current wait short to poll at once. One ManualResetEvent
 * serves both calls, and stopFlag tells a stop from an early poll.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common
{
  internal class DefaultQueryChangeDataProvider : IQueryChangeDataProvider
  {
    public IDataReader GetDataReader(string sqlQuery)
    {
      // Builds a text command from the query and returns the reader from SqlHelper.ExecuteReader;
      // the caller owns and disposes the reader.
      using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
        return SqlHelper.ExecuteReader(cmd);
        
    }
  }

  public class QueryChangedEventArgs : EventArgs
  {
    private readonly List<string> changedKeys;
    private readonly List<string> deletedKeys;

    /// <summary>
    /// The lists are stored as given, not copied.
    /// </summary>
    public QueryChangedEventArgs(List<string> changedKeys, List<string> deletedKeys)
    {
      this.changedKeys = changedKeys;
      this.deletedKeys = deletedKeys;
    }

    public List<string> ChangedKeys
    {
      get { return changedKeys;  } 
    }

    public List<string> DeletedKeys
    {
      get { return deletedKeys;  }
    }
  }

  public class QueryChangeNotifier
  {
    private static readonly Log log = new Log();
    private string sqlQuery;
    private int keyColumnIndex;
    private TimeSpan pollingInterval;
    private bool fireEventsAsynchronously;
    private ManualResetEvent stopEvent = new ManualResetEvent(false);
    private bool stopFlag = false;
    private Thread thread;

    public event EventHandler<QueryChangedEventArgs> OnQueryChanged;
    private IQueryChangeDataProvider dataProvider;

    public QueryChangeNotifier(IQueryChangeDataProvider dataProvider)
    {
      if (dataProvider == null)
        throw new ArgumentNullException("dataProvider");
      this.dataProvider = dataProvider;

      // Defaults: poll every 30 seconds and raise events on the polling thread.
      pollingInterval = TimeSpan.FromSeconds(30);
      FireEventsAsynchronously = false;
    }

    public QueryChangeNotifier() : this(new DefaultQueryChangeDataProvider())
    {
      
    }

    public string SqlQuery
    {
      get { return sqlQuery; }
      set { sqlQuery = value; }
    }

    public TimeSpan PollingInterval
    {
      get { return pollingInterval; }
      set { pollingInterval = value; }
    }

    public int KeyColumnIndex
    {
      get { return keyColumnIndex; }
      set { keyColumnIndex = value; }
    }

    public bool FireEventsAsynchronously
    {
      get { return fireEventsAsynchronously; }
      set { fireEventsAsynchronously = value; }
    }

    public void Start()
    {
      if (string.IsNullOrEmpty(SqlQuery))
        throw new InvalidOperationException("SqlQuery can not be blank");

      // Calling Start while a thread already runs does nothing, though the blank-query check still
      // runs first.
      if (thread == null)
      {
        thread = new Thread(Run);
        thread.Name = "QueryChangeNotifier";
        thread.IsBackground = true;
        // The polling thread takes on the starting thread's UI culture.
        thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
        thread.Start();
      }
    }

    public void Stop()
    {
      if (thread != null)
      {
        // stopFlag is set before the event so the woken thread reads the signal as a stop rather
        // than a QueryNow request.
        stopFlag = true;
        stopEvent.Set();
        // Join blocks until Run returns, which can take until the current query or synchronous
        // event handler finishes.
        thread.Join();
        thread = null;
        // Clearing the flag and event afterwards lets a later Start launch a fresh thread.
        stopFlag = false;
        stopEvent.Reset();
      }
    }

    public void QueryNow()
    {
      // With no running thread the request is ignored, so no leftover signal skips the first wait
      // after Start.
      if (thread != null)
        stopEvent.Set();
    }
    
    private void Run()
    {
      // Lives only on this thread across polls; it starts empty, so the first poll reports every
      // returned row as changed.
      Dictionary<string, int> currentRows = new Dictionary<string,int>();
      while (true)
      {
        log.Debug("Checking database for query changes");
        try
        {
          List<string> rowsChanged = new List<string>();
          List<string> rowsDeleted = new List<string>();

          // Every known key starts as a deletion candidate and is struck off when the query
          // returns it. Example: known {A, B}, and the query returns A with the same hash plus a
          // new C, giving changed [C] and deleted [B].
          foreach (var row in currentRows)
            rowsDeleted.Add(row.Key);

          using (IDataReader reader = dataProvider.GetDataReader(sqlQuery))
          {
            while (reader.Read())
            {
              // A QueryNow signal alone does not abort the read; only a stop request does, and it
              // is checked before each row.
              if (stopFlag && stopEvent.WaitOne(0, false))
              {
                log.Info("Got Stop Event during processing. Exiting.");
                return;
              }
              string key = reader.GetValue(KeyColumnIndex).ToString();
              int rowHash = GenerateRowHash(reader);
              // A key returned twice is struck off once. If its two rows differ, it is added to
              // the changed list twice and the later hash is kept.
              rowsDeleted.Remove(key);

              if (!currentRows.ContainsKey(key))
              {
                rowsChanged.Add(key);
                currentRows[key] = rowHash;
              }
              else 
                if (currentRows[key] != rowHash)
                {
                  rowsChanged.Add(key);
                  currentRows[key] = rowHash;
                }
            }
          }

          // Deletions are applied only after a full read; a failed poll leaves those keys in place
          // for the next attempt.
          foreach (string key in rowsDeleted)
            currentRows.Remove(key);

          if (rowsChanged.Count > 0 || rowsDeleted.Count > 0)
            FireQueryChangeEvent(rowsChanged, rowsDeleted);
        }
        catch (Exception ex)
        {
          // Errors are logged, and polling continues after the normal wait.
          log.Error("Failed checking database for query changes", ex);
        }

        // Returns true early when Stop or QueryNow sets the event, otherwise false after the full
        // interval.
        if (stopEvent.WaitOne(pollingInterval, false))
        {
          if (stopFlag)
          {
            log.Info("Got Stop Event. Exiting.");
            return;
          }
          else
          {
            // Reset is needed because the event is manual-reset; left set, every later wait would
            // return at once.
            stopEvent.Reset();
            log.Debug("Got stop waiting event. Querying now.");
          }
        }


      }
    }

    private void FireQueryChangeEvent(List<string> changedKeys, List<string> deletedKeys)
    {
      if (FireEventsAsynchronously)
      {
        // Asynchronous mode hands the event to AsyncHelper.FireAsync instead of invoking the
        // handlers directly.
        AsyncHelper.FireAsync(OnQueryChanged, this, new QueryChangedEventArgs(changedKeys, deletedKeys));
      } 
      else
      {
        // In synchronous mode handlers run on the polling thread, so the next wait starts only
        // after they return.
        if (OnQueryChanged!=null)
          OnQueryChanged(this, new QueryChangedEventArgs(changedKeys, deletedKeys));
      }
    }

    /// <summary>
    /// Joins each column's text with a '~' separator and hashes the resulting string; a DBNull
    /// column contributes an empty string, and equal hashes count as an unchanged row.
    /// </summary>
    static private int GenerateRowHash(IDataReader reader)
    {
      StringBuilder sb = new StringBuilder(reader.FieldCount * 20);
      var values = new object[reader.FieldCount];
      reader.GetValues(values);
      foreach (object value in values)
      {
        sb.Append(value.ToString());
        sb.Append("~");
      }
      return sb.ToString().GetHashCode();
    }
  }
}
