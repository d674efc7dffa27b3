/*
 * Wraps an array of schema elements as a read-only list, in two forms: one for public elements and
 * one for internal elements. Both keep the array in a readonly field and only read it, through
 * Count, the indexer, ForEach and enumeration. The array constructor keeps the caller's array as
 * it is, while the sequence constructor copies once with ToArray.
 */
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
    using System;

    /// <summary>
    /// A low overhead list interface to public elements.
    /// </summary>
    /// <typeparam name="TInternal">The type of child to wrap.</typeparam>
    internal class SchemaElementList<TInternal> : ISchemaElementList<TInternal>
        where TInternal : SchemaElement
    {
        private readonly TInternal[] elements;

        /// <summary>
        /// Keeps the caller's array itself, so later writes to that array show through this list.
        /// </summary>
        internal SchemaElementList(TInternal[] elements)
        {
            ArgumentCheck.NotNull(elements, "elements");
            this.elements = elements;
        }

        /// <summary>
        /// Copies the sequence once, so later changes to the source do not reach this list.
        /// </summary>
        public SchemaElementList(IEnumerable<TInternal> elements)
        {
            ArgumentCheck.NotNull(elements, "elements");
            this.elements = elements.ToArray<TInternal>();
        }

        public int Count
        {
            get { return this.elements.Length; }
        }

        /// <summary>
        /// An index outside 0 to Count - 1 throws IndexOutOfRangeException from the array.
        /// </summary>
        public TInternal this[int index]
        {
            get { return this.elements[index]; }
        }

        public void ForEach(Action<TInternal> action)
        {
            foreach (TInternal element in this.elements)
            {
                action(element);
            }
        }

        public IEnumerator<TInternal> GetEnumerator()
        {
            return ((IEnumerable<TInternal>)this.elements).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// A low overhead list interface to internal elements.
    /// </summary>
    /// <typeparam name="TInternal">The type of child to wrap.</typeparam>
    internal class SchemaElementListInternal<TInternal> : IEnumerable<TInternal>
        where TInternal : SchemaElement.InternalBase
    {
        private readonly TInternal[] elements;

        /// <summary>
        /// Like the public list, this keeps the caller's array, not a copy.
        /// </summary>
        internal SchemaElementListInternal(TInternal[] children)
        {
            ArgumentCheck.NotNull(children, "children");
            this.elements = children;
        }

        public SchemaElementListInternal(IEnumerable<TInternal> elements)
        {
            ArgumentCheck.NotNull(elements, "elements");
            this.elements = elements.ToArray<TInternal>();
        }

        internal int Count
        {
            get { return this.elements.Length; }
        }

        internal TInternal this[int index]
        {
            get { return this.elements[index]; }
        }

        public void ForEach(Action<TInternal> action)
        {
            foreach (TInternal element in this.elements)
            {
                action(element);
            }
        }

        public IEnumerator<TInternal> GetEnumerator()
        {
            return ((IEnumerable<TInternal>)this.elements).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
