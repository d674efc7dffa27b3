using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ValteMex.Data.Utility
{
    /// <summary>
    /// Buffer that stores all of its elements in linked chunks so they are effectively enumerated.
    /// </summary>
    internal class EnumerableBuffer<T> : IEnumerable<T>
    {
        /// <summary>
        /// Split the buffer into chunks of no more than this size.
        /// We'll still try to grow the buffer 2x as much each time.
        /// </summary>
        /// <remarks>
        /// Chunk sizes are chosen based on the following rules:
        /// - Chunks below LargeObjectSize are ideal for GC.
        /// - MaxChunkSize is a tuning parameter; smaller values will strongly favor GC performance
        ///   over CPU use by the enumerating client (it will not spend much time ).
        /// </remarks>
        private const int LargeObjectSize = 85000; // In bytes; ref http://msdn.microsoft.com/nl-nl/magazine/cc534993.aspx
        /// <summary>
        /// Reference elements are sized as a pointer. Example: int gives 85000 / 4 − 4 = 21246,
        /// capped to 4096; a 100-byte struct gives 846.
        /// </summary>
        private static readonly int MaxChunkSize = Math.Min(4096, LargeObjectSize / Marshal.SizeOf(typeof(T).IsValueType ? typeof(T) : typeof(System.IntPtr)) - 4);

        private class ListChunk : List<T>
        {
            public ListChunk NextChunk;

            public ListChunk()
            {}

            public ListChunk(int initialCapacity) : base(initialCapacity)
            {}
        }

        private readonly ListChunk headChunk;
        private ListChunk tailChunk;
        /// <summary>
        /// Kept as long so the count can exceed int range across chunks.
        /// </summary>
        private long count = 0L;

        public EnumerableBuffer()
            : this(2)
        { }

        public EnumerableBuffer(int initialCapacity)
        {
            this.headChunk = this.tailChunk = new ListChunk(initialCapacity);
        }
		
		public long Count
		{
			get { return count; }
		}

        public void Add(T item)
        {
            // A chunk never grows past MaxChunkSize; later chunks start at List's default capacity
            // and grow by List's own doubling.
            if (this.tailChunk.Count == MaxChunkSize)
                this.tailChunk = this.tailChunk.NextChunk = new ListChunk();

            this.tailChunk.Add(item);
			count++;
        }

        public IEnumerator<T> GetEnumerator()
        {
            ListChunk chunk = this.headChunk;
            // The head chunk always exists, so an empty buffer yields nothing; adding to the chunk
            // being read makes its List enumerator throw.
            do
            {
                foreach(T item in chunk)
                    yield return item;

                chunk = chunk.NextChunk;
            } while (chunk != null);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
