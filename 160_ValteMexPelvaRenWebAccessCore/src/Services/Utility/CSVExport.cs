/*
 * Writes a CSV file of events in the background, fetching them page by page through
 * app_Core.GetEvents. Callers set the path, id, app_Core, filter, UID, FID and page range through
 * the Object-typed properties, call Start, and then poll Progress. The worker thread writes a
 * quoted header from the first page's columns, then every row of every page. After each page it
 * updates a shared progress string, which ends as "100" or as an "Error: " message.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using Microsoft.VisualBasic.CompilerServices;


namespace ValteMex.PelvaRen.WebAccess.Core.Services.Utility
{
  public class CSVExport
  {
    /// <summary>
    /// Holds "0" at first, then a whole percentage as text or "Error: " plus a message; it is
    /// written by the worker thread and read through Progress.
    /// </summary>
    string _progress ;
    string _downloadPath;
    string _downloadId;
    int _pageStart;
    int _pageEnd;
    int _pageSize;
    uint _UID;
    uint _FID;
    app_Core _appCore;
    filter_quick _quickFilterTerms;
    public CSVExport()
    {
      _progress = "0";
      _downloadPath = string.Empty;
      _downloadId = string.Empty;
    }
    public Object Progress
    {
      get { return _progress; }
    }
    public Object DownloadPath
    {
      set { _downloadPath = Conversions.ToString(value); }
      get { return _downloadPath; }
    }
    public Object DownloadId
    {
      set { _downloadId = Conversions.ToString(value); }
      get { return _downloadId; }
    }
    public Object appCore
    {
      set { _appCore = (app_Core)value; }
      get { return _appCore; }
    }
    public Object quickFilterTerms
    {
      set { _quickFilterTerms = (filter_quick)value; }
      get { return _quickFilterTerms; }
    }
    public Object UID
    {
      set { _UID = Conversions.ToUInteger(value); }
      get { return _UID; }
    }
    public Object FID
    {
      set { _FID = Conversions.ToUInteger(value); }
      get { return _FID; }

    }
    public Object PageStart
    {
      set { _pageStart = Conversions.ToInteger(value); }
      get { return _pageStart; }
    }
    public Object PageEnd
    {
      set { _pageEnd = Conversions.ToInteger(value); }
      get { return _pageEnd; }
    }
    public Object PageSize
    {
        set { _pageSize = Conversions.ToInteger(value); }
        get { return _pageSize; }

      }

      /// <summary>
      /// Returns at once, because the export runs on a new thread, so every property must already
      /// be set.
      /// </summary>
      public void Start()
      {
        try
        {
          ThreadStart mythread = new ThreadStart(CreateCSV);
          Thread InfoThread = new Thread(mythread);
          InfoThread.Start();
        }
        catch (Exception ex)
        {
          // Reporting 100 when the thread cannot start lets a caller polling Progress stop
          // waiting.
          _progress = "100";
        }
      }
      private void CreateCSV()
      {
        app_Core.errSeverity retSeverity = default(app_Core.errSeverity);
        uint uiErr = 0;
        bool retUserFacingFlag = false;
        string retErrDescription = null;
        DataTable dt = null;
        StreamWriter sw;
        int j;
        bool HeaderWritten = false;
        string filePath;
        Exception ex;
        try
        {
          // The file is named after the download id with a .csv extension, and any existing file
          // of that name is overwritten.
          filePath = Path.Combine(_downloadPath, _downloadId + ".csv");
          sw = new StreamWriter(filePath, false);
        }
        catch (Exception exc)
        {
          ex = exc;
          _progress = "Error: " + ex.Message;
          return;
        }
        // The page range is inclusive: with PageStart 2 and PageEnd 4, pages 2, 3 and 4 are
        // fetched.
        int endCond = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(PageEnd);
      for (int u = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(PageStart); u <= endCond; u++)
      {
        try
        {

        
      // Pages are numbered from 1, so with a page size of 50, page 3 starts at offset 100.
      int startLocation = _pageSize * (u-1);
        // A return value of 0 means success and dt holds the page; any other value sends control
        // to the error branch.
        if (_appCore.GetEvents(_UID, _FID, (uint)startLocation, (uint)_pageSize, ref dt, ref uiErr, (filter_quick)quickFilterTerms) == 0) {
          // Write the header
          if (!HeaderWritten)
          {
            int endLoc = dt.Columns.Count - 1;
            for (j = 0; j <= endLoc; j++)
            {
              // Column names are quoted, but their inner quotes are not doubled the way field
              // values are.
              sw.Write(@"""" + dt.Columns[j].ColumnName + @"""");
              if (j != dt.Columns.Count - 1)
              {
                sw.Write(",");
              }
            }

            sw.WriteLine();
            HeaderWritten = true;
          }
            foreach (DataRow row in dt.Rows)
            {
              int endLoc = dt.Columns.Count - 1;
              for (j = 0; j <= endLoc; j++)
              {
                // Each value is wrapped in quotes with inner quotes doubled, so a"b is written as
                // "a""b".
                sw.Write(@"""" + row[j].ToString().Replace("\"", @"""""") + @"""");
                if (j != dt.Columns.Count - 1)
                {
                  sw.Write(",");
                }
              }
              sw.WriteLine();
            }
            // A one-page range would divide by zero below, so it is reported directly as complete.
            if (_pageEnd - _pageStart == 0)
            {
              _progress = "100";
            }
            else
            {
              // The offset from the first page is scaled over the span: start 2, end 6 and u 4
              // give 100 × 2 / 4 = 50.
              _progress = Conversions.ToString(Conversions.ToInteger(100 * ((double)(u - _pageStart) / (_pageEnd - _pageStart))));
            }
          }
          else
        {
          uint retErr = 0;
          string UserMessage = null;
          // Takes the error that app_Core recorded so its description can be shown to the caller
          // through Progress.
          _appCore.PopError(ref retErr, ref retErrDescription, ref retSeverity, ref retUserFacingFlag, ref UserMessage);
          _progress = "Error: " + retErrDescription;
          sw.Close();
          return;
        }
        }
        catch (Exception e)
        {
          ex = e;
          _progress = "Error: " + ex.Message;
          return;
        }
      }


      sw.Close();
    
      }
  }
}
