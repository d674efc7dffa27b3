/*
 * Left outer joins two child operators using an in-memory hash index. Enumeration first reads the
 * whole inner (second) child into a dictionary that maps a key value to a list of tuples. It then
 * streams the outer (first) child. For each outer tuple it yields one combined row per matching
 * inner tuple, or a single row with the inner columns set to DBNull when nothing matches. The
 * constructor fixes the combined field metadata: outer fields first, then inner fields renumbered
 * after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using ValteMex.Logging;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    public class IndexedLeftOuterJoinOp : OpBase
    {
        private static Log log = new Log();

        private string leftKey;
        private string rightKey;

        // FieldMetadata of outer and inner joined op.
        private FieldMetadata[] fieldMetadata;

        /// <summary>
        /// LeftOuterJoinOps are templates for binary operators, where
        /// the left or "outer" relation specified in the ctor is left outer joined
        /// with the "inner" relation specified in the ctor.
        /// </summary>
        /// <param name="inputs"></param>
        public IndexedLeftOuterJoinOp(IList<OpBase> inputs, string leftKey, string rightKey)
        {
            if (inputs == null)
            {
                throw new ArgumentNullException("inputs");
            }
            if (leftKey == null)
            {
                throw new ArgumentNullException("leftKey");
            }
            if (rightKey == null)
            {
                throw new ArgumentNullException("rightKey");
            }

            // Only Children[0] and Children[1] are used below, so inputs needs at least two
            // operators, outer first.
            foreach (OpBase op in inputs)
            {
                Children.Add(op);
            }

            this.leftKey = leftKey;
            this.rightKey = rightKey;

            // FieldMetaData corresponds to indexes of Children.
            // As base meta data (0..n) has to match, index offsets (n+1..n+c).
            int joinedCount = Children[0].FieldMetadata.Count + Children[1].FieldMetadata.Count;
            // Example: an outer child with 3 fields and an inner child with 2 gives 5 slots, and
            // the inner fields get ordinals 3 and 4.
            this.fieldMetadata = new FieldMetadata[joinedCount];
            Children[0].FieldMetadata.CopyTo(fieldMetadata, 0);
            int offset = Children[0].FieldMetadata.Count;
            for (int ii = 0; ii < Children[1].FieldMetadata.Count; ii++)
            {
                this.fieldMetadata[offset + ii] = new FieldMetadata(offset + ii, Children[1].FieldMetadata[ii].Name,
                                                                    Children[1].FieldMetadata[ii].FieldType);
                // If an inner field carries the name given as leftKey, the two key names are
                // exchanged, so the key that names an inner field becomes rightKey.
                if (this.fieldMetadata[offset + ii].Name == this.leftKey)
                {
                    string swap = this.rightKey;
                    this.rightKey = this.leftKey;
                    this.leftKey = swap;
                }
            }
        }

        public override ReadOnlyCollection<FieldMetadata> FieldMetadata
        {
            get { return new ReadOnlyCollection<FieldMetadata>(this.fieldMetadata); }
        }
                
        /// <summary>
        /// Returns an enumerator over the tuples of the relation resulting from the operation
        /// applied to the relation argument(s).
        /// </summary>
        /// <returns></returns>
        public override IEnumerator<Tuple> GetEnumerator()
        {
            // A single Tuple is filled and yielded for every row, so each yielded row is
            // overwritten by the next one; callers that keep rows must copy them.
            Tuple tuple = new Tuple(this.fieldMetadata);
            Dictionary<object, List<Tuple>> index = new Dictionary<object, List<Tuple>>();
            int leftKeyOrdinal = -1;
            int rightKeyOrdinal = -1;
            List<Tuple> rightTuples = new List<Tuple>();
            bool first = true;
            // Build phase: the inner child is fully enumerated before any outer tuple is read.
            foreach (Tuple innerTuple in Children[1])
            {
                // The key ordinal is taken from the first inner tuple only and reused for the
                // rest.
                if (first)
                {
                    rightKeyOrdinal = innerTuple.GetOrdinal(rightKey);
                    first = false;
                }

                object rightValue = innerTuple.GetValue(rightKeyOrdinal);
                // Tuples with equal key values share one list. For example, three inner rows with
                // key 7 yield three joined rows for an outer row with key 7.
                if (!index.TryGetValue(rightValue, out rightTuples))
                {
                    index[rightValue] = rightTuples = new List<Tuple>();
                }
                // A clone of each inner tuple is stored, not the enumerated instance.
                rightTuples.Add( innerTuple.Clone() as Tuple);
            }

            first = true;
            foreach (Tuple outerTuple in Children[0])
            {
                if (first)
                {
                    leftKeyOrdinal = outerTuple.GetOrdinal(leftKey);
                    first = false;
                }

                // Outer columns fill the first slots, and inner columns follow at offset
                // outerTuple.FieldCount.
                for (int i = 0; i < outerTuple.FieldCount; i++)
                {
                    tuple[i] = outerTuple[i];
                }
                if (index.TryGetValue(outerTuple.GetValue(leftKeyOrdinal), out rightTuples))
                {
                    foreach (Tuple innerTuple in rightTuples)
                    {
                        for (int i = 0; i < innerTuple.FieldCount; i++)
                        {
                            tuple[outerTuple.FieldCount + i] = innerTuple[i];
                        }
                        yield return tuple;
                    }
                }
                else
                {
                    // No match: the slots from the outer metadata count up to the combined count
                    // are set to DBNull, so an empty inner child pads every outer row.
                    for (int i = Children[0].FieldMetadata.Count; i < Children[0].FieldMetadata.Count + Children[1].FieldMetadata.Count; i++)
                    {
                        tuple[i] = DBNull.Value;
                    }
                    yield return tuple;
                }
            }
        }
    }
}
