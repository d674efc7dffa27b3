/*
 * Implements an immutable list where Add and AddRange put new items in front of an existing list
 * and share that list as the tail instead of copying it. Enumeration yields the newest items first
 * and then walks the tail; for example, Single(1).Add(2).AddRange(new[] {3, 4}) enumerates 3, 4,
 * 2, 1. The private constructor lets only the nested node types derive, and each chain ends at one
 * shared empty instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Packaging.Core.Internal
{
    abstract class TailList<T> : IEnumerable<T>
    {
        class RangeList : TailList<T>
        {
            private readonly IEnumerable<T> items;
            private readonly TailList<T> tail;

            public RangeList(IEnumerable<T> items, TailList<T> tail)
            {
                // The range is copied to an array, so later changes to the source sequence do not
                // reach the list.
                this.items = items.ToArray();
                this.tail = tail;
            }
            protected override IEnumerator<T> GetMyEnumerator()
            {
                return items.Concat(tail).GetEnumerator();
            }
        }

        class List : TailList<T>
        {
            private readonly T head;
            private readonly TailList<T> tail;

            public List(T head, TailList<T> tailList)
            {
                this.head = head;
                this.tail = tailList;
            }

            protected override IEnumerator<T> GetMyEnumerator()
            {
                yield return head;
                // Enumeration is recursive: each node re-yields every item of its tail.
                foreach( var item in tail )
                    yield return item;
            }
        }

        class EmptyList : TailList<T>
        {
            protected override IEnumerator<T> GetMyEnumerator()
            {
                yield break;
            }
        }

        private static TailList<T> empty = new EmptyList();
        public static TailList<T> Empty()
        {
            return empty;
        }
        public static TailList<T> Single(T item)
        {
            return new List(item, empty);
        }

        public static TailList<T> Range(IEnumerable<T> items)
        {
            return new RangeList(items, empty);
        }

        public TailList<T> Add(T item)
        {
            return new List(item, this);
        }

        public TailList<T> AddRange(IEnumerable<T> items)
        {
            return new RangeList(items, this);
        }

        private TailList()
        {
        }

        protected abstract IEnumerator<T> GetMyEnumerator();

        public IEnumerator<T> GetEnumerator()
        {
            return GetMyEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
