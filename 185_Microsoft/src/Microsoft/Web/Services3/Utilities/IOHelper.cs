using System;
using System.IO;
using System.Collections.Generic;

namespace Microsoft.Web.Services3.Utilities {
	/// <summary>
	///		Helper class with methods for reading and writing context from streams and streaming
	///		where we need to change data that is in the stream
	/// </summary>

	internal class IOHelper {
		const int BufferLength = 4096;

		public static bool CompareBuffers(byte[] buf1, byte[] buf2) {
			if (buf1.Length != buf2.Length)
				return false;

			// If both references are the same array, the byte loop is skipped.
			if (buf1 != buf2)
			{
				for (int i = 0; i < (int)buf1.Length; ++i)
				{
					if (buf1[i] != buf2[i])
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// A single Read call may return fewer bytes than asked for, so this loops until count is
		/// reached or the stream is exhausted, where Read returns 0.
		/// </summary>
		public static int BlockRead(Stream stream, byte[] buffer, int offset, int count) {
			int totalBytes = 0;
			do {
				int bytes = stream.Read(buffer, offset + totalBytes, count - totalBytes);
				if (bytes == 0)
					break;
				totalBytes += bytes;
			}
			while (totalBytes < count);
			return totalBytes;
		}

		// Always reads to the end of the stream and ensures that the
		// MemoryStream.ToArray() method returns an array with the same size
		// as the stream data.

		public static MemoryStream ReadIntoMemoryStream(Stream stream) {
			List<Byte[]> chunks = new List<byte[]>();

			int totalBytes = 0;
			int size = 0;
			do {
				byte[] buffer = new byte[BufferLength];
				size = IOHelper.BlockRead(stream, buffer, 0, BufferLength);
				if (size == 0)
					break;

				chunks.Add(buffer);
				totalBytes += size;
			} while (size != 0);

			if (totalBytes == 0)
				return new MemoryStream();

			// With a single chunk, its buffer is wrapped without copying. The length limit keeps
			// ToArray to the bytes actually read, not the full 4096.
			if (chunks.Count == 1)
				return new MemoryStream(chunks[0], 0, totalBytes, true, true);

			// More than one chunk must allocate a buffer to copy all the bytes together

			byte[] target = new byte[totalBytes];

			int offset = 0;
			for (int i = 0; i < chunks.Count; ++i) {
				// Every chunk except the last is full. For example, 5000 bytes copy as 4096 and
				// then min(4096, 904) = 904.
				int length = Math.Min(chunks[i].Length, totalBytes);
				System.Buffer.BlockCopy(chunks[i], 0, target, offset, length);
				offset += length;
				totalBytes -= length;
			}

			return new MemoryStream(target, 0, target.Length, true, true);
		}

		public static void WriteStreamToStream(Stream inStream, Stream outStream, byte[] buf) {
			int count;
			do {
				count = inStream.Read(buf, 0, buf.Length);
				if (count > 0)
					outStream.Write(buf, 0, count);
			} while(count > 0);
		}
	}
}
