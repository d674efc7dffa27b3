/*
 * Reads one framed message as a sequence of FramingRecord objects taken from a readable stream.
 * ReadRecord requires the first record to begin the message and later records not to. It closes
 * each previous record before reading the next, and returns null once an end-of-message record has
 * been consumed. An optional byte limit is passed down as a shrinking per-record budget through
 * MaxRecordLength and UpdateTotalBytesRead. Close drains any records that remain, so the stream is
 * left after the end of the message.
 */
using System;
using System.IO;

namespace Microsoft.Web.Services3.Messaging.Framing
{
    /// <summary>
    /// This class provides a reader for framing records.
    /// </summary>
    public class FramingReader
    {
        private bool _closed;

        private FramingRecord _currentRecord;

        private Stream _stream;

        /// <summary>
        /// This is -1 when there is no limit, and the count is then never updated. Otherwise it
        /// counts the bytes of records that have been closed.
        /// </summary>
        private int _totalBytesRead;

        private int _maxRequestLength;

        /// <summary>
        /// Creates a new framing reader over the given input stream.
        /// </summary>
        public FramingReader(Stream stream) : 
            this(stream, -1) 
        {
        }

        /// <summary>
        /// Creates a new framing reader over the given input stream.
        /// </summary>
        public FramingReader(Stream stream, int maxRequestLength)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (!stream.CanRead)
            {
                throw new ArgumentException(SR.GetString("WSE321"));
            }
            // The limit must be positive or exactly -1, meaning no limit. For example, 0 or -5
            // throws ArgumentOutOfRangeException.
            if (maxRequestLength <= 0 && maxRequestLength != -1)
            {
                throw new ArgumentOutOfRangeException("maxRequestLength");
            }

            _stream = stream;
            _maxRequestLength = maxRequestLength;
            _totalBytesRead = maxRequestLength == -1 ? -1 : 0;
        }

        /// <summary>
        /// Indicates whether there are more records available to be read from the input stream.
        /// </summary>
        public bool CanRead
        {
            get
            {
                if (!_closed)
                {
                    // Before the first record, more may be read. After a record marked MessageEnd,
                    // nothing more may be read.
                    if (_currentRecord != null)
                    {
                        if (!_currentRecord.MessageEnd)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Reads the next record from the current position in input stream.
        /// </summary>
        public FramingRecord ReadRecord()
        {
            if (_closed) 
            {
                throw new InvalidOperationException(SR.GetString("WSE323"));
            }

            //////////////////////////////////////////////////
            // Create a new record.
            if (_currentRecord == null)
            {
                // The first record must carry MessageBegin, or the stream is rejected as badly
                // framed.
                _currentRecord = new FramingRecord(_stream, this.MaxRecordLength);

                if (!_currentRecord.MessageBegin)
                {
                    throw new FramingFormatException(SR.GetString("WSE328"));
                }
            }
            else if (_currentRecord.MessageEnd)
            {
                return null;
            }
            else 
            {
                // The previous record is closed first so its bytes are counted before the next
                // record is given its budget.
                _currentRecord.Close();
                this.UpdateTotalBytesRead(_currentRecord);

                _currentRecord = new FramingRecord(_stream, this.MaxRecordLength);

                // A second MessageBegin inside the same message is a framing error.
                if (_currentRecord.MessageBegin)
                {
                    throw new FramingFormatException(SR.GetString("WSE330"));
                }
            }

            //////////////////////////////////////////////////
            // Done with an empty end-of-message record.

            if (_currentRecord.TypeFormat == FramingTypeFormat.None && _currentRecord.MessageEnd)
            {
                // An end record with no type carries no content, so it is closed, counted and
                // reported as null rather than returned.
                _currentRecord.Close();
                this.UpdateTotalBytesRead(_currentRecord);
                return null;
            }

            return _currentRecord;
        }

        private int MaxRecordLength
        {
            get
            {
                // This is the remaining budget. For a 1000-byte limit where closed records used
                // 300 bytes, the next record gets 700; with no limit it passes -1.
                if (_maxRequestLength != -1)
                    return _maxRequestLength - _totalBytesRead;

                return -1;
            }
        }

        /// <summary>
        /// Closes the framing reader.
        /// </summary>
        public void Close()
        {
            if (!_closed)
            {
                //////////////////////////////////////////////////////////
                // Automatically force the reader to end of stream.
                if(_currentRecord != null)
                {
                    try 
                    {
                        // Each ReadRecord call here closes the previous record and moves to the
                        // next one until a MessageEnd record is current. The body stream of each
                        // returned record is closed.
                        while (!_currentRecord.MessageEnd) 
                        {
                            FramingRecord record = this.ReadRecord();
                            if (record != null) 
                            {
                                record.BodyStream.Close();
                            }
                        }
                    }
                    finally 
                    {
                        // The last record is closed even if draining threw. This closes its body
                        // stream but not the reader's underlying stream.
                        if(_currentRecord != null) 
                        {
                            _currentRecord.Close();  
                            this.UpdateTotalBytesRead(_currentRecord);
                            _currentRecord.BodyStream.Close();  
                        }
                    }
                }

                _closed = true;
            }
        }

        private void UpdateTotalBytesRead(FramingRecord record)
        {
            // Totals are kept only when a limit was set, so _totalBytesRead stays -1 in unlimited
            // mode.
            if (_maxRequestLength > 0)
            {
                _totalBytesRead += record.TotalBytesRead;
            }
        }
    }
}
