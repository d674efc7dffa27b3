/*
 * Appends a record of each incoming message to an XML log file whose root is a log element, adding
 * one inputMessage element per call. TraceMessage takes the configured input lock as a writer,
 * resolves the path with GetPath, and Load either parses the existing file or creates it with an
 * empty log document. The whole document is then saved from the start of the stream, and the
 * stream is closed in finally. Errors after the argument check go to the event log and are not
 * rethrown.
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
	internal class TraceInputFilter
	{
		private FileStream _fileStream;
		private XmlDocument _document;
		private static TraceInputFilter instance;

		public static TraceInputFilter Instance
		{
			get 
			{ 
				if (instance == null)
					instance = new TraceInputFilter();
				return instance;
			}
		}
 

        private string _fileName = "InputTrace.webinfo";

        public TraceInputFilter()
        {
        }

        /// <summary>
        /// A non-null configured InputFileName replaces _fileName. A rooted name is returned
        /// unchanged only if its root is local; otherwise a configuration error is thrown. A
        /// relative name is resolved against the application base directory, so logs\in.webinfo
        /// under C:\app\ becomes C:\app\logs\in.webinfo.
        /// </summary>
        private string GetPath()
        {
            if (Configuration.WebServicesConfiguration.DiagnosticsConfiguration.InputFileName != null)
            {
                _fileName = Configuration.WebServicesConfiguration.DiagnosticsConfiguration.InputFileName;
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
			// FileShare.Read lets other processes read the log while this stream holds it open for
			// writing.
			_fileStream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			_document.Load(_fileStream);
		}

		private void TryCreateFileInitDoc(string path)
		{
			_fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
			_document.LoadXml("<?xml version='1.0' encoding='utf-8'?><log />");
		}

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
				Configuration.WebServicesConfiguration.DiagnosticsConfiguration.InputLock.AcquireWriterLock(Timeout.Infinite);

				// The finally block below always resets _fileStream to null, so every call reopens
				// the file and reloads the document.
				if (_fileStream == null)
				{
					string path = GetPath();
					_document = new XmlDocument();
					try
					{
						// If the configured file cannot be loaded, any partly opened stream is
						// closed, a warning is logged and the default file in the base directory
						// is used. If the configured path is already that default, the exception
						// passes to the outer catch.
						Load(path);
					}
					catch (Exception original)
					{
						string appTracePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputTrace.webinfo");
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
						EventLog.WriteWarning(SR.GetString ("WSE053", path, original.Message, appTracePath));

						Load(appTracePath);
					}
				}

				// create a new message trace element
				XmlElement message = _document.CreateElement("inputMessage");
				message.SetAttribute("utc", DateTime.Now.ToUniversalTime().ToString());
				if (messageId != null)
				{
					message.SetAttribute("messageId", messageId);
				}

				foreach (XmlElement entry in traceEntries)
				{
					message.AppendChild(_document.ImportNode(entry, true));
				}

				_document.DocumentElement.AppendChild(message);
				// Rewinding to 0 makes Save overwrite the file with the full document, earlier
				// entries included, instead of appending a second copy after the old content.
				_fileStream.Position = 0;
				_document.Save(_fileStream);
				_fileStream.Flush();
			}
			catch (Exception e)
			{
				// never fail for tracing out input...
				EventLog.WriteError(SR.GetString("WSE054", e.ToString()));
			}
			finally
			{
				if (_fileStream != null)
				{
					_fileStream.Close();
					_fileStream = null;
				}

				// release the lock
				Configuration.WebServicesConfiguration.DiagnosticsConfiguration.InputLock.ReleaseWriterLock();
			}
		}
	}
}
#pragma warning restore 1591
