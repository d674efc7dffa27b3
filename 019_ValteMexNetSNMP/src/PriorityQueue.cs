using System;
using System.Collections.Generic;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// PriorityQueue
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PriorityQueue<T>
    {

        /// <summary>
        /// default capacity
        /// </summary>
        const int defaultCapacity = 16;
           
        //all our items go here

        T[] _array;
        
        /// <summary>
        /// Creates an empty queue using the default comparer
        /// </summary>
        public PriorityQueue()
        {
            this.Comparer = Comparer<T>.Default;
            // A shared empty array means no allocation happens until the first Enqueue, which then
            // grows the array to 16.
            _array = emptyArray;
        }

        /// <summary>
        /// PriorityQueue
        /// </summary>
        /// <param name="capacity"></param>
        public PriorityQueue(int capacity)
        {
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity");
            }

            this.Comparer = Comparer<T>.Default;
            _array = new T[capacity];
        }

        /// <summary>
        /// comparer will decide which node gets on priority
        /// Ex: 5 before 2, means its max Priority queue. the top one will return 5 always.
        /// </summary>
        /// <param name="comparer"></param>
        public PriorityQueue(IComparer<T> comparer) : this()
        {
            if (comparer != null)
            {
                this.Comparer = comparer;
            }
        }

        public PriorityQueue(int capacity, IComparer<T> comparer) : this(capacity)
        {
            if (comparer != null)
            {
                this.Comparer = comparer;
            }
        }
        
        /// <summary>
        /// count of items present in queue
        /// </summary>
        public int Count { get; private set; }
        
        /// <summary>
        /// capacity of queue
        /// </summary>
        public int Capacity
        {
            // Capacity is the array length, not the number of items; Count tracks the items.
            get { return _array.Length; }
            set
            {
                // Setting the current size is a no-op; setting zero falls back to the shared empty
                // array.
                if (value == _array.Length) return;

                if (value < Count)
                {
                    throw new ArgumentOutOfRangeException("value", "Capacity cannot be smaller than the number of entries in the queue");
                }

                if (value > 0)
                {
                    var destinationArray = new T[value];
                    if (Count > 0)
                        Array.Copy(_array, destinationArray, Count);
                    _array = destinationArray;
                }
                else
                {
                    _array = emptyArray;
                }
            }
        }

        /// <summary>
        /// comparer used for priorites
        /// </summary>
        public IComparer<T> Comparer { get; }

        /// <summary>
        /// Clears all entries from the queue
        /// </summary>
        public void Clear()
        {
            // The array is dropped rather than cleared, so capacity goes back to zero and the next
            // Enqueue reallocates.
            _array = emptyArray;
            Count = 0;
        }

        /// <summary>
        /// Retrieves the first object in the queue, without removing it
        /// </summary>
        /// <returns></returns>
        public T Peek()
        {
            if (Count == 0)
            {
                throw new InvalidOperationException("queue is empty");
            }

            return _array[0];
        }

        /// <summary>
        /// Retrieves the first object in the queue and removes it from the queue
        /// </summary>
        /// <returns></returns>
        public T Dequeue()
        {
            if (Count == 0)
            {
                throw new InvalidOperationException("queue is empty");
            }

            var item = _array[0];
            // The last item moves to the root and then sinks; its old slot is set to default so
            // the queue holds no reference to it.
            _array[0] = _array[Count - 1];

            _array[Count - 1] = default(T);
            Count--;

            BubbleDown(0);

            return item;
        }

        /// <summary>
        /// Adds an item to the queue
        /// </summary>
        /// <param name="value"></param>

        public void Enqueue(T value)
        {
            if (Count == _array.Length)
            {
                // Growth doubles the array, or goes from 0 to 16. For example, a queue with
                // capacity 16 becomes 32 when the 17th item is added.
                EnsureCapacity(Count + 1);
            }

            _array[Count++] = value;
            // Because Count was already incremented, Count - 1 is the slot just filled.
            BubbleUp(Count - 1);
        }

        /// <summary>
        /// Determines whether an item exists in the queue based on the comparer
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(T value)
        {
            // Comparing a value-type T with null is always false, so only reference types can
            // throw here.
            if (value == null)
                throw new ArgumentNullException("value");

            return this.Contains(value, this.Comparer);

        }

        /// <summary>
        /// Determines whether a specified object exists in the queue and compares based on the passed in argument
        /// </summary>
        /// <param name="value"></param>
        /// <param name="localComparer"></param>
        /// <returns></returns>
        public bool Contains(T value, IComparer<T> localComparer)
        {

            if (value == null)
                throw new ArgumentNullException("value");

            if (localComparer == null)
                throw new ArgumentNullException("localComparer");

            // This is a linear scan over all items, since heap order does not help an equality
            // search; the cost is O(n).
            for (int i = 0; i < Count; i++)
            {
                if (localComparer.Compare(_array[i], value) == 0)
                {
                    return true;
                }
            }

            return false;

        }
               
        /// <summary>
        /// Removes an item from the queue based on the specified object and using the IComparer interface, assumes that the values are based on hash values
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Remove(T value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            return this.Remove(value, this.Comparer);
        }

        /// <summary>
        /// Removes an item from the queue based on the specified object and using the passed in IComparer 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="localComparer"></param>
        /// <returns></returns>
        public bool Remove(T value, IComparer<T> localComparer)
        {

            if (value == null)
                throw new ArgumentNullException("value");

            if (localComparer == null)
                throw new ArgumentNullException("localComparer");
			
            for (int i = 0; i < Count; i++)
            {
                if (localComparer.Compare(_array[i], value) == 0)
                {
                    if (i == 0)
                    {
                        // Removing the root is the same as a dequeue.
                        Dequeue();
                        return true;
                    }

                    //asign our value var to the matching node in our array_
                    //so we don't lose it
                    value = _array[i];

                    //move the last node to the current node
                    _array[i] = _array[Count - 1];

                    //clear the last node
                    _array[Count - 1] = default(T);
                    --Count;

                    // When the match was the last slot, nothing moved into it and no re-sort is
                    // needed.
                    if (i != Count)
                    {
                        //sort our queue....
                        if (Comparer.Compare(value, _array[i]) > 0)
                        {
                            BubbleDown(i);
                        }
                        else
                        {
                            BubbleUp(i);
                        }
                    }

                    return true;
                }
            }
            return false;
        }

        void BubbleUp(int index)
        {
            // "Greater" under Comparer rises to the top, so this is a max-heap. For example, with
            // the default int comparer, 5 is dequeued before 2.
            for (var parent = Parent(index); index > 0 && Comparer.Compare(_array[index], _array[parent]) > 0; index = parent, parent = Parent(index))
            {
                Swap(parent, index);
            }
        }

        void BubbleDown(int index)
        {
            while (true)
            {
                var childLeft = Left(index);
                var childRight = Right(index);

                // The larger child is picked so that after the swap the parent outranks both of
                // its children.
                var first = (childLeft < Count) && (Comparer.Compare(_array[childLeft], _array[index]) > 0) ? childLeft : index;
                if (childRight < Count && (Comparer.Compare(_array[childRight], _array[first]) > 0))
                {
                    first = childRight;
                }

                if (first == index)
                {
                    break;
                }
                
                Swap(first, index);
                index = first;
            }
        }
                                                                
        void Swap(int a, int b)
        {
            var tempObject = _array[a];
            _array[a] = _array[b];
            _array[b] = tempObject;
        }

        /// <summary>
        /// Attempts to retrieve an item from the queue based on the specified item, returns an out variable containing the found item if exists.
        /// Assumes that the hash is based on comparison of items
        /// </summary>
        /// <param name="value"></param>
        /// <param name="localComparer"></param>
        /// <param name="foundValue"></param>
        /// <returns></returns>
        public bool TryFind(T value, IComparer<T> localComparer, out T foundValue)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (localComparer == null)
            {
                throw new ArgumentNullException("localComparer");
            }

            foundValue = default(T);

            for (int i = 0; i < Count; ++i)
            {
                if (localComparer.Compare(_array[i], value) == 0)
                {
                    foundValue = _array[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts an array of items into an array of the type specified
        /// </summary>
        /// <returns></returns>
        public T[] ToArray()
        {
            var result = new T[Count];
            Array.Copy(_array, result, Count);
            return result;
        }
                
        /// <summary>
        /// Ensures capacity based on Count in the queue
        /// </summary>
        /// <param name="minNewCapacity"></param>
        void EnsureCapacity(int minNewCapacity)
        {
            // Capacity 0 starts at 16 and any other size doubles; if doubling still falls short,
            // the minimum plus 4 is used instead.
            var newCapacity = Capacity == 0 ? defaultCapacity : _array.Length * 2;
            if (newCapacity < minNewCapacity)
            {
                newCapacity = minNewCapacity + 4;
            }
            // increased capacity
            Capacity = newCapacity;
        }

        /// <summary>
        /// get parent of current node index
        /// </summary>
        /// <param name="index"></param>
        /// <returns>parent index</returns>
        int Parent(int index)
        {
            // The root is its own parent, which stops BubbleUp at index 0.
            return index <= 0 ? 0 : (index - 1) / 2;
        }

        /// <param name="index">index of the item in array</param>
        /// <returns>left child index</returns>
        int Left(int index)
        {
            return 2 * index + 1;
        }

        /// <param name="index">index of the item in array</param>
        /// <returns>right child index</returns>
        int Right(int index)
        {
            return 2 * index + 2;
        }

        /// <summary>
        /// Testing
        /// </summary>
        /// <param name="larray"></param>
        /// <param name="lSize"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool Valid(T[] larray, int lSize, int index = 0)
        {
            int left = Left(index);
            int right = Right(index);
            bool validValue = true;

            if (left < lSize)
            {
                if (Comparer.Compare(larray[left], larray[index]) > 0)
                {
                    return false;
                }
                validValue = Valid(larray, lSize, left);
            }

            if (right < lSize && validValue)
            {
                if (Comparer.Compare(larray[right], larray[index]) > 0)
                {
                    return false;
                }
                validValue = Valid(larray, lSize, right);
            }

            return validValue;
        }

        private static readonly T[] emptyArray = new T[0];
    }
}
