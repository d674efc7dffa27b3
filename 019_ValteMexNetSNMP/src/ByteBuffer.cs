using System;

namespace ValteMex.Net.SNMP
{
	#region ByteBuffer class
	// class ByteBuffer
	// ---------------------------
	//		defines data buffer and adds some functionality
	//
	internal class ByteBuffer
	{
		// buffer
		private byte[] _buffer;

		// size of data in buffer
		private int _dataSize;

		// current position of pointer in the buffer
		public int CurrentPos;
		#region Public Methods
		// simple constructor
		public ByteBuffer()
		{
			_buffer = null;
			_dataSize = 0;
		}

		// constructor (define initial buffer size by length in parameter)
		public ByteBuffer(int bufferLen)
		{
			_buffer = new byte[bufferLen];
			_dataSize = 0;
		}

		// constructor (define initial buffer size)
		public ByteBuffer(int bufferLen, byte[] bufIn, int dataLenIn)
		{
			// The backing array is never smaller than the copied data, so a bufferLen below
			// dataLenIn still holds every byte.
			_buffer = new byte[Math.Max(bufferLen, dataLenIn)];

			// copy data
			System.Buffer.BlockCopy(bufIn, 0, _buffer, 0, dataLenIn);
			_dataSize = dataLenIn;
		}

		// constructor (copy from array)
		public ByteBuffer(byte[] bufIn)
		{
			if (bufIn == null)
			{
				throw new ArgumentNullException();
			}
			int inLen = bufIn.Length;
			_buffer = new byte[inLen];

			// copy block of data
			System.Buffer.BlockCopy(bufIn, 0, _buffer, 0, inLen);
			_dataSize = inLen;
		}

		// constructor (copy Buffer object)
		public ByteBuffer(ByteBuffer bufIn)
		{
			if (bufIn == null)
			{
				throw new ArgumentNullException();
			}
			// copy thebuffer
			_buffer = new byte[bufIn.BufferSize];
			// Only DataSize bytes are copied, but the new array keeps the source's full capacity
			// so later appends need not grow it at once.
			System.Buffer.BlockCopy(bufIn.Buffer, 0, _buffer, 0, bufIn.DataSize);
			_dataSize = bufIn.DataSize;
			// The read position is carried over, so the copy resumes reading where the source
			// stood.
			CurrentPos = bufIn.CurrentPos;
		}

		// size of data in buffer (for outside modifications)
		public int DataSize
		{
			get => _dataSize;
			set
			{
				if (_buffer != null)
				{
					// DataSize may shrink or grow only within the allocated array; growing exposes
					// whatever bytes are already there.
					if (value <= _buffer.Length)
					{
						_dataSize = value;
					}
					else
					{
						throw new ArgumentException("Buffer::DataSize - Len being set longer than internal buffer.");
					}
				}
				else if (value != 0)
				{
					throw new ArgumentException("Buffer::DataSize - Size being set when there is no buffer!");
				}
			}
		}

		public int GetDataSize()
		{
			return _dataSize;
		}

		// length of buffer (for inside use)
		public int GetBufferSize()
		{
			return BufferSize;
		}

		// length of buffer (for inside use)
		public int BufferSize
		{
			get
			{
				if (_buffer == null)
				{
					return 0;
				}
				return _buffer.Length;
			}
		}

		public byte[] GetBuffer()
		{
			return Buffer;
		}

		/// <summary>
		/// Goes negative if CurrentPos has been moved past the data.
		/// </summary>
		public int RemainingDataSize => _dataSize - CurrentPos;

	    // buffer ptr for external use
		public byte[] Buffer
		{
			get
			{
				if (_buffer == null)
				{
					// A lazily created empty array lets callers index and copy without null
					// checks.
					_buffer = new byte[0];
				}//The buffer returned needs to be valid
				return _buffer;
			}
		}

		// discard stored data
		public void KillBuffer()
		{
			lock (this)
			{
				// reset data size and position
				_dataSize = 0;
				CurrentPos = 0;
			}
		}

		// get byte array of all stored data
		public byte[] NewByteArray()
		{
			byte[] data = new byte[DataSize];
			if (DataSize > 0)
			{
				lock (this)
				{
					System.Buffer.BlockCopy(Buffer, 0, data, 0, DataSize);
				}
			}
			return data;
		}

		// append data to the beginning of buffer
		public void PrefixToBuffer(ByteBuffer bufIn)
		{
			PrefixToBuffer(bufIn.Buffer, bufIn.DataSize);
		}

		// append one byte to the beginning of buffer
		public void PrefixToBuffer(byte byteToPrefix)
		{
			byte[] singleByte = new byte[1] { byteToPrefix };
			PrefixToBuffer(singleByte, 1);
		}

		// append raw data to the beginning of buffer
		public void PrefixToBuffer(byte[] bufIn, int byteCount)
		{
			if (_buffer == null)
			{
				_buffer = new byte[0];
			}
			// When free space at the end is too small, a new array of exactly BufferSize plus
			// byteCount is built with the prefix first, leaving no spare room.
			if (_buffer.Length - _dataSize < byteCount) //not enough room in the current buffer
			{								    //copy to new buffer and move old buffer data there 
				byte[] buffer = new byte[BufferSize + byteCount];
				lock (this)
				{
					System.Buffer.BlockCopy(bufIn, 0, buffer, 0, byteCount);
					System.Buffer.BlockCopy(_buffer, 0, buffer, byteCount, _dataSize);
					_buffer = buffer;
				}
			}
			else //enough room, so the data is shifted within the buffer array
			{
				lock (this)
				{
					// The existing data is shifted right before the prefix is written; reversing
					// these two copies would overwrite the data with the prefix.
					System.Buffer.BlockCopy(_buffer, 0, _buffer, byteCount, DataSize);
					System.Buffer.BlockCopy(bufIn, 0, _buffer, 0, byteCount);
				}
			}
			// Goes through the DataSize setter, which throws if the new size exceeds the array.
			DataSize += byteCount;
		}

		//Appends the passed in value byte, does resizing and increments the internal counter of the amount of data stored
		public bool AppendToBuffer(byte value)
		{
			bool retValue = false;
			lock (this)
			{
				VerifyBufferSize(1);
				_buffer[_dataSize++] = value;
				retValue = true;
			}
			return retValue;
		}

		// append data to the end of buffer
		public bool AppendToBuffer(ByteBuffer sourceBuffer)
		{
			return AppendToBuffer(sourceBuffer.Buffer, 0, sourceBuffer.DataSize);
		}

		public bool AppendToBuffer(ByteBuffer sourceBuffer, int startPosition)
		{
			// Length is taken from DataSize, so bytes past the data are not appended.
			int length = sourceBuffer.DataSize - startPosition;
			return AppendToBuffer(sourceBuffer.Buffer, startPosition, length);
		}

		public bool AppendToBuffer(ByteBuffer sourceBuffer, int startPosition, int length)
		{
			return AppendToBuffer(sourceBuffer.Buffer, startPosition, length);
		}

		public bool AppendToBuffer(byte[] sourceBuffer, int startPosition)
		{
			int length = sourceBuffer.Length - startPosition;
			return AppendToBuffer(sourceBuffer, startPosition, length);
		}

		public bool AppendToBuffer(byte[] sourceBuffer, int startPostion, int length)
		{
			bool retValue = false;
			// This only compares the source length with length minus start; copy errors that pass
			// it are caught below and reported as false.
			if (sourceBuffer == null || sourceBuffer.Length < (length - startPostion))
			{
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error", "Buffer::AppendToBuffer() sourceBuffer was null, or requested length was too long");
				}
				throw new ArgumentException("Buffer::AppendToBuffer() sourceBuffer was null, or requested length was too long");
			}
			lock (this)
			{
				try
				{
					VerifyBufferSize(length);
					// BlockCopy failures, such as a start past the end, end up in the catch and
					// return false without changing the data size.
					System.Buffer.BlockCopy(sourceBuffer, startPostion, _buffer, _dataSize, length);
					_dataSize += length;
					retValue = true;
				}
				catch (Exception)
				{
					retValue = false;
				}
			}
			return retValue;
		}

		// method controls buffer resizing (for internal use)
		public void VerifyBufferSize(int bytesToAdd)
		{
			VerifyBufferSize(bytesToAdd, false);
		}

		// method controls buffer resizing (for internal use)
		public void VerifyBufferSize(int byteCount, bool checkTotalSize)
		{
			int oldSize = 0;
			lock (this)
			{
				if (_buffer == null)
				{
					_buffer = new byte[byteCount];
				}
				else
				{
					byte[] buffer = null;

					if (checkTotalSize)
					{
						// Total-size mode is for replacing contents: it grows only to exactly
						// byteCount and leaves oldSize at 0, so no old bytes are carried over.
						if (_buffer.Length < byteCount)
						{
							buffer = new byte[byteCount];
						}
					}
					else
					{
						oldSize = _buffer.Length;
						if (oldSize - DataSize < byteCount) //resize buffer if necessary
						{
							// Append mode grows to old size plus the request plus half the old
							// size, for example 10 + 4 + 5 = 19 bytes.
							buffer = new byte[oldSize + byteCount + (oldSize >> 1)];
						}
					}
					if (buffer != null)
					{
						System.Buffer.BlockCopy(_buffer, 0, buffer, 0, oldSize);
						_buffer = buffer;
					}
				}
			}
		}

		// replace buffer contents with the data
		public void CopyIntoBuffer(byte[] bufIn)
		{
			if (bufIn == null)
			{
				throw new ArgumentNullException();
			}
			lock (this)
			{
				//empty arrays are allowed
				int inLen = bufIn.Length;
				// A zero-length input is accepted and leaves an empty buffer with the read
				// position reset.
				VerifyBufferSize(inLen, true);
				System.Buffer.BlockCopy(bufIn, 0, _buffer, 0, inLen);
				_dataSize = inLen;
				CurrentPos = 0;
			}
		}

		// replace buffer contents with the data
		public void CopyIntoBuffer(byte value)
		{
			lock (this)
			{
				VerifyBufferSize(1, true);
				_buffer[0] = value;
				_dataSize = 1;
				CurrentPos = 0;
			}
		}

		// replace buffer contents with the data
		public void CopyIntoBuffer(ByteBuffer bufIn)
		{
			if (bufIn == null)
			{
				throw new ArgumentNullException();
			}
			CopyIntoBuffer(bufIn.Buffer, 0, bufIn.DataSize);
		}

		// replace buffer contents with the data
		public void CopyIntoBuffer(byte[] bufIn, int startPosition, int lenToCopy)
		{
			if (bufIn == null)
			{
				throw new ArgumentNullException();
			}
			// Bounds are checked before locking, so a bad range leaves the buffer untouched.
			if (bufIn.Length < startPosition + lenToCopy)
			{
				throw new ArgumentException("(bufIn.Length < (startPosition + lenToCopy))");
			}
			lock (this)
			{
				VerifyBufferSize(lenToCopy, true);
				System.Buffer.BlockCopy(bufIn, startPosition, _buffer, 0, lenToCopy);
				_dataSize = lenToCopy;
				CurrentPos = 0;
			}
		}
		#endregion

		#region Public Indexed Properties

		// byte indexed access to a buffer
		public byte this[int index]
		{
			get
			{
				// Indexes are checked against capacity, not DataSize; negative indexes are left to
				// the array.
				if (index >= Buffer.Length)
				{
					throw new ArgumentException("Index exceeds buffer.length");
				}
				return (Buffer[index]);
			}
			set
			{
				if (index >= Buffer.Length)
				{
					throw new ArgumentException("Index exceeds buffer.length");
				}
				_buffer[index] = value;
				// Writing past the end of the data extends DataSize to cover the written byte,
				// leaving any gap as stale bytes.
				if (index + 1 > _dataSize)
				{
					_dataSize = index + 1;
				}
			}
		}
		#endregion
		#region Public Methods

		// trim data
		public void TrimData(int count, bool fromBack)
		{
			// From the back only the size shrinks and CurrentPos is pulled inside the data; from
			// the front the rest is shifted to index 0 and CurrentPos stays put.
			if (count > _dataSize)
			{
				throw new InvalidOperationException();
			}
			else if (fromBack)
			{
				if (CurrentPos >= _dataSize - count)
				{
					CurrentPos = _dataSize - count - 1;
				}
			}
			else
			{
				System.Buffer.BlockCopy(Buffer, count, Buffer, 0, _dataSize - count);
			}
			_dataSize -= count;
		}
		#endregion
	}

	#endregion
}
