/*
 * Shared base for indexed outer joins. The constructor stores the two child operators, the value
 * type of each key column and the getters that read each key, then builds the output row layout
 * once. Subclasses read these protected fields while they enumerate, and use CloneKey to keep a
 * copy of a key array they keep overwriting. The combined layout puts every left field first and
 * the right fields after them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal abstract class IndexedOuterJoinOp : OpBase
    {
        protected readonly IList<TypeInformation> keyPairTypes;
        /// <summary>
        /// Each entry is one key column. As LeftIndexedLeftOuterJoinOp uses them, [0] reads the key
        /// from the left row and [1] from the right row, and both are called on the joined tuple.
        /// </summary>
        protected readonly IList<Func<IToople, object>[]> keyValueGetterPairs;
        protected readonly ToopleMetadata toopleMetadata;

        protected IndexedOuterJoinOp(IList<OpBase> inputs, IList<TypeInformation> keyPairTypes,
            IList<Func<IToople, object>[]> keyValueGetterPairs, IQueryStatisticsService statisticsService) :
            base(statisticsService)
        {
            if (inputs == null)
            {
                throw new ArgumentNullException(nameof(inputs));
            }

            if (keyPairTypes == null)
            {
                throw new ArgumentNullException(nameof(keyPairTypes));
            }

            if (keyValueGetterPairs == null)
            {
                throw new ArgumentNullException(nameof(keyValueGetterPairs));
            }

            foreach (var input in inputs)
            {
                Children.Add(input);
            }

            this.keyPairTypes = keyPairTypes;
            this.keyValueGetterPairs = keyValueGetterPairs;

            // Children[0] and Children[1] are indexed directly, so inputs must hold at least two
            // operators, left first. Right fields are rebuilt with shifted ordinals: with 3 left
            // fields and 2 right fields, the right ones get ordinals 3 and 4 in the 5-slot array.
            var fieldMetadata = new FieldMetadata[Children[0].ToopleMetadata.Fields.Count + Children[1].ToopleMetadata.Fields.Count];
            Children[0].ToopleMetadata.Fields.CopyTo(fieldMetadata, 0);
            var ordinalIndex = Children[0].ToopleMetadata.Fields.Count;
            var rightSideFields = Children[1].ToopleMetadata.Fields;
            for (int i = 0, j = rightSideFields.Count; i < j; i++)
            {
                fieldMetadata[ordinalIndex + i] = new FieldMetadata(ordinalIndex + i, rightSideFields[i].Name, rightSideFields[i].FieldType);
            }

            toopleMetadata = new ToopleMetadata(fieldMetadata);
        }

        internal override ToopleMetadata ToopleMetadata
        {
            get
            {
                return toopleMetadata;
            }
        }

        /// <summary>
        /// Returns a shallow copy: a new array holding the same element references. A caller can
        /// then store a key while it goes on overwriting its own working array.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected static object[] CloneKey(object[] key)
        {
            object[] clonedKey = new object[key.Length];
            key.CopyTo(clonedKey, 0);
            return clonedKey;
        }
    }
}
