/*
 * Records each outgoing message in an XML log file by loading the file into an XmlDocument,
 * appending an outputMessage element and writing the document back. All work in TraceMessage runs
 * under the configured output writer lock. GetPath picks the file, Load opens or creates it, and
 * the finally block closes the stream and releases the lock. Any failure after the null check on
 * traceEntries is reported to the event log and is not thrown back to the caller.
 */
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Xml;

#pragma warning disable 1591
namespace Microsoft.Web.Services3.Diagnostics
{
	internal class TraceOutputFilter
	{
        private FileStream _fileStream;
        private XmlDocument _document;
        private static TraceOutputFilter instance;
 

        public static TraceOutputFilter Instance
        {
            get 
            { 
                if (instance == null)
                    instance = new TraceOutputFilter();
                return instance;
            }
        }
        
        // We can't even trace failure of trace so we have no choice but define the default here
        private string _fileName = "OutputTrace.webinfo";

		public TraceOutputFilter()
		{
		}

        /// <summary>
        /// Uses the configured OutputFileName when it is set. A rooted path must have a local root
        /// or a configuration error is thrown. A relative path is combined with the application
        /// base directory and normalised, so ..\trace.webinfo under C:\app\bin\ becomes
        /// C:\app\trace.webinfo.
        /// </summary>
        private string GetPath()
        {
            if (Configuration.WebServicesConfiguration.DiagnosticsConfiguration.OutputFileName != null)
            {
                _fileName = Configuration.WebServicesConfiguration.DiagnosticsConfiguration.OutputFileName;
            }

            if (Path.IsPathRooted(_fileName))
            {
                if (Utility.IsLocalPath(Path.GetPathRoot(_fileName)))
                {
                    return _fileName;
                }
                throw new ConfigurationErrorsException(SR.GetString("WSE024", _fileName));
            }

            string combinedFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _fileName);

            return Path.GetFullPath(combinedFilename);
        }

        private void OpenLoadExistingFile(string path)
        {
            _fileStream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            _document.Load(_fileStream);
        }

        private void TryCreateFileInitDoc(string path)
        {
            // A new log starts as an empty log root. FileMode.Create makes the file, or truncates
            // one that already exists.
            _fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            _document.LoadXml("<?xml version='1.0' encoding='utf-8'?><log />");                 
        }

        /// <summary>
        /// This chooses between opening and creating the file. It is called a second time with the
        /// base-directory path when the first attempt fails.
        /// </summary>
        private void Load(string path)
        {
            if (File.Exists(path))
            {
                OpenLoadExistingFile(path);                   
				return;
            }
			
			TryCreateFileInitDoc(path); 		
        }


		public void TraceMessage(string messageId, Collection<XmlElement> traceEntries)
		{
			if (traceEntries == null)
			{
				throw new ArgumentNullException("traceEntries");
			}

			try 
			{
				// Wait till we can acquire a read/write lock
				Configuration.WebServicesConfiguration.DiagnosticsConfiguration.OutputLock.AcquireWriterLock(Timeout.Infinite);

                // The stream is nulled in finally after every call, so this branch runs each time
                // and the file is read fresh under the lock.
                if (_fileStream == null)
                {
                    string path = GetPath();
                    _document = new XmlDocument();
					try
					{
						Load (path);
					}
					catch (Exception original)
					{
						// This is the last fallback location. A failure here is rethrown and ends
						// in the outer catch, which logs it.
						string appTracePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OutputTrace.webinfo");
						if (path == appTracePath)
						{
							throw; // There's no other place to trace.
						}

						// We can't access the trace file specified in configuration,
						// so log at least in the application base directory.
						if (_fileStream != null)
						{
							// close any dangling stream first
							_fileStream.Close();
							_fileStream = null;
						}
                        EventLog.WriteWarning(SR.GetString ("WSE051", path, original.Message, appTracePath));

						Load (appTracePath);
					}
                }

				// create a new message trace element
				XmlElement message = _document.CreateElement("outputMessage");
				// The timestamp is the current time converted to UTC and formatted as a string.
				// The messageId attribute is added only when one is supplied.
				message.SetAttribute("utc", DateTime.Now.ToUniversalTime().ToString());
				if (messageId != null)
				{
					message.SetAttribute("messageId", messageId);
				}

				foreach (XmlElement entry in traceEntries)
				{
					// ImportNode with deep true copies each entry and its subtree into this
					// document, because a node owned by another document cannot be appended here
					// directly.
					XmlNode traceEntry = _document.ImportNode(entry, true);
					message.AppendChild(traceEntry);
				}

				_document.DocumentElement.AppendChild(message);
				// Saving from position 0 rewrites the entire log, old entries included, rather
				// than writing a duplicate after the existing content.
				_fileStream.Position = 0;
				_document.Save(_fileStream);
				_fileStream.Flush();
			}
			catch (Exception e) 
			{
				// never fail for tracing out output...
                EventLog.WriteError(SR.GetString("WSE052", e.ToString()));
			}
			finally
			{
				if (_fileStream != null)
				{
					_fileStream.Close();
					_fileStream = null;
				}

				// release the lock
				Configuration.WebServicesConfiguration.DiagnosticsConfiguration.OutputLock.ReleaseWriterLock();
			}
		}
	}
}
#pragma warning restore 1591
