using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Max-heap: the element the comparer ranks highest is dequeued first.
    /// </summary>
    public class PriorityQueue<T>
    {
        private const int defaultCapacity = 16;

        // "array" is an implicit binary tree, where array[0] is the root,
        // and array[2n + 1] and array[2n + 2] are the left and right children
        // of an element at array[n].  As with all priority queues, the child
        // nodes are at greater indices than their parent;  array[0] holds the
        // greatest element.
        private T[] array;

        // The comparer is used to compare elements.
        private IComparer<T> comparer;

        // The number of elements in this priority queue.
        private int size;

        /// <summary>
        /// Initializes a new priority queue, using the type's
        /// default comparer.  The queue will have a capacity
        /// of 16 elements before any resize is necessary.
        /// </summary>
        public PriorityQueue()
        {
            comparer = Comparer<T>.Default;
            // Starts with zero capacity; the first Enqueue allocates 16 slots.
            array = emptyArray;
            size = 0;
        }

        /// <summary> 
        /// Initializes a new priority queue with the given capacity, with the type's
        /// default comparer.
        /// </summary>
        public PriorityQueue(int capacity)
        {
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity");
            }
            comparer = Comparer<T>.Default;
            array = new T[capacity];
            size = 0;
        }

        /// <summary>
        /// Initializes a new priority queue, using the given comparer.
        /// The queue will have a capacity of 16 elements before any 
        /// resize is necessary.
        /// </summary>
        /// <param name="comparer">Comparer used to evaluate priority</param>
        public PriorityQueue(IComparer<T> comparer)
            : this()
        {
            // A null comparer keeps the default comparer instead of failing.
            if (comparer != null)
                this.comparer = comparer;
        }

        /// <summary>
        /// Initializes a new priority queue with the given 
        /// capacity, using the given comparer.  
        /// </summary>
        /// <param name="comparer">Comparer used to evaluate priority</param>
        /// <param name="capacity">Initial priority queue capacity before auto-resize</param>
        public PriorityQueue(int capacity, IComparer<T> comparer)
            : this(capacity)
        {
            if (comparer != null)
                this.comparer = comparer;
        }

        /// <summary>
        /// The number of elements in this priority queue.
        /// </summary>
        public int Count
        {
            get { return size; }
        }
        /// <summary>
        /// Gets/Sets capacit of the elements without auto resize.
        /// The value of PriorityQueue must be bigger then a Count, otherwise will
        /// raise exception.
        /// </summary>
        /// <param name="value">The value of queue capacity</param>
        public int Capacity
        {
            get { return array.Length; }
            set
            {
                if (value == array.Length)
                    return;
                if (value < size)
                    throw new ArgumentOutOfRangeException("value", "Capacity cannot be smaller than the number of entries in the queue");

                if (value > 0)
                {
                    T[] newArray = new T[value];
                    if (size > 0)
                        Array.Copy(array, newArray, size);
                    array = newArray;
                }
                else
                    array = emptyArray;
            }
        }


        /// <summary>
        /// The comparer that determines this priority queue's ordering.
        /// </summary>
        /// <remarks>
        /// The comparer's Compare() method, given two values
        /// "a" and "b", returns a signed value indicating
        /// the relative priority of the two items.  If the
        /// comparer returns a negative number, "a" has lower
        /// priority than "b".  If it returns a positive number,
        /// "a" has greater priority than "b".  If the comparer
        /// returns zero, they have equal priorities.  
        /// </remarks>
        public IComparer<T> Comparer
        {
            get { return comparer; }
        }

        /// <summary>
        /// Resets this priority queue to an empty state.
        /// </summary>
        public void Clear()
        {
            array = emptyArray;
            size = 0;
        }

        /// <summary>
        /// Returns the value that would be removed from the queue
        /// by a Dequeue() call.
        /// </summary>
        public T Peek()
        {
            if (size == 0)
            {
                throw new InvalidOperationException("queue is empty");
            }
            return array[0];
        }

        /// <summary>
        /// Gets the value at the head of the queue and removes it from
        /// the queue.  Runs in O(log N) time.
        /// </summary>
        /// <returns>Value with the smallest priority</returns>
        public T Dequeue()
        {
            if (size == 0)
            {
                throw new InvalidOperationException("queue is empty");
            }
            T result = array[0];
            // Moves the last element to the root and sifts it down, keeping the heap in O(log N).
            array[0] = array[size - 1];
            // The following is a no-op in .NET 2.x because of type semantics
            // (default of a class is null, whereas for a value type it's 0 or some
            // variation).  But keeping it cleaner and clearing the last element
            // in a tree queue ain't such a bad thing.
            array[size - 1] = default(T);
            size--;
            BubbleDown(0);
            return result;
        }

        /// <summary>
        /// Enqueues the given value, using an O(log N) algorithm.  If
        /// the queue is at capacity, it will perform an O(N) operation
        /// to resize the queue.
        /// </summary>
        /// <param name="value">Value to add to the queue, in a location specific to its priority.</param>
        public void Enqueue(T value)
        {
            if (size == array.Length)
            {
                EnsureCapacity(size + 1);
            }

            array[size++] = value;

            BubbleUp(size - 1);     // maintain the heap's contract.
        }

        /// <summary>
        /// Determines whether this queue contains the given value, using a fast
        /// linear search.
        /// </summary>
        /// <param name="value">Value to look for</param>
        /// <returns>true if found, false otherwise</returns>
        public bool Contains(T value)
        {
            // Null is rejected even for value types' boxed comparison, so null can be enqueued but
            // never searched for or removed.
            if (value == null)
                throw new ArgumentNullException("value");

            return Contains(value, comparer);
        }

        /// <summary>
        /// Determines whether this queue contains the given value, using a fast
        /// linear search and the specified comparer.
        /// </summary>
        /// <param name="value">Value to look for</param>
        /// <param name="localComparer">Comparer used to compare values</param>
        /// <returns>true if found, false otherwise</returns>
        public bool Contains(T value, IComparer<T> localComparer)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (localComparer == null)
                throw new ArgumentNullException("localComparer");

            for (int ix = 0; ix < size; ix++)
            {
                if (localComparer.Compare(array[ix], value) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the first occurrence of the given value from this queue.  Returns
        /// true if the value is found, false if it isn't found.
        /// </summary>
        public bool Remove(T value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            return Remove(value, comparer);
        }

        /// <summary>
        /// Removes the first occurrence of the given value from this queue, using the
        /// given comparer.  Returns true if the value is found, false if it isn't found.
        /// </summary>
        public bool Remove(T value, IComparer<T> localComparer)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (localComparer == null)
                throw new ArgumentNullException("localComparer");

            for (int ix = 0; ix < size; ix++)
            {
                if (localComparer.Compare(array[ix], value) == 0)
                {
                    // Swap with the last element, then remove the element.
                    if (ix == 0)
                    {
                        Dequeue();
                        return true;
                    }

                    value = array[ix];
                    array[ix] = array[size - 1];
                    array[size - 1] = default(T);
                    size--;
                    // The removed slot was the last one, so no reordering is needed.
                    if (ix == size)
                        return true;

                    // The replacement is compared with the removed value: if it ranks lower it
                    // must move down, otherwise up. This uses the queue comparer, not
                    // localComparer.
                    if (comparer.Compare(value, array[ix]) > 0)
                        BubbleDown(ix);
                    else
                        BubbleUp(ix);
                    return true;
                }
            }
            return false;
        }


        private void BubbleUp(int index)
        {
            int parent = Parent(index);

            while ((index > 0) && (comparer.Compare(array[index], array[parent]) > 0))
            {
                Swap(parent, index);
                index = parent;
                parent = Parent(index);
            }
        }

        private void BubbleDown(int index)
        {

            while (true)
            {
                int left = Left(index);
                int right = Right(index);
                int hi;

                if ((left < size) && (comparer.Compare(array[left], array[index]) > 0))
                    hi = left;
                else
                    hi = index;

                if ((right < size) && (comparer.Compare(array[right], array[hi]) > 0))
                    hi = right;

                if (hi != index)
                {
                    Swap(hi, index);
                    index = hi;
                    continue;
                }
                break;
            }
        }

        private void Swap(int a, int b)
        {
            T temp = array[a];
            array[a] = array[b];
            array[b] = temp;
        }

        public bool TryFind(T value, IComparer<T> localComparer, out T foundValue)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (localComparer == null)
                throw new ArgumentNullException("localComparer");

            foundValue = default(T);

            for (int ix = 0; ix < size; ix++)
            {
                if (localComparer.Compare(array[ix], value) == 0)
                {
                    foundValue = array[ix];
                    return true;
                }
            }
            return false;
        }

        public T[] ToArray()
        {
            T[] result = new T[size];
            Array.Copy(array, result, size);
            return result;
        }

        private void EnsureCapacity(int minNewCapacity)
        {
            int setCapacity;

            // Growth example: 0 becomes 16, 16 becomes 32; if doubling still falls short,
            // minNewCapacity + 4 is used.
            if (Capacity == 0)
                setCapacity = defaultCapacity;
            else
                setCapacity = array.Length * 2;  // double capacity every time we need
            // to resize.

            // If we went beyond the minimum new capacity with just the "* 2" increment,
            // adjust the new capacity accordingly - allows for initial sizing via the enumeration
            // constructor.
            if (setCapacity < minNewCapacity)
                setCapacity = minNewCapacity + 4;

            Capacity = setCapacity;     // Array property setter will do an Array.Copy
            // to the new, larger array.
        }

        /// <summary>
        /// Index 0 returns itself, so BubbleUp's index &gt; 0 test ends the loop at the root.
        /// </summary>
        private int Parent(int index)
        {
            if (index <= 0)
                return 0;
            return (index - 1) / 2;
        }

        private int Left(int index)
        {
            return ((2 * index) + 1);
        }

        private int Right(int index)
        {
            return ((2 * index) + 2);
        }

        /// <summary>
        /// Recursively checks that no child outranks its parent in larray from index down; it does
        /// not inspect this queue's own array.
        /// </summary>
        public bool Valid(T[] larray, int lSize, int index = 0)
        {
            int left = Left(index);
            int right = Right(index);

            bool bep = true;
            if (left < lSize)
            {
                if (Comparer.Compare(larray[left], larray[index]) > 0)
                    return false;

                bep = Valid(larray, lSize, left);
            }


            if (right < lSize && bep)
            {
                if (Comparer.Compare(larray[right], larray[index]) > 0)
                    return false;

                bep = Valid(larray, lSize, right);
            }

            return bep;
        }

        // When Capacity = 0, this object gets assigned emptyArray to avoid unnecessary
        // array creation.
        private static T[] emptyArray = new T[0];
    }
}
