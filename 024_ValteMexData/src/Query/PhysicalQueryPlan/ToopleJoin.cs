/*
 * Presents two child tuples as one row. Field indexes below the first child's count go to it, and
 * the rest are shifted into the second. Both slots must be set before any access.
 */
using System;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    class ToopleJoin : Toople
    {
        private readonly IToople[] _tooples = new IToople[2];

        public ToopleJoin(ToopleMetadata metadata) : base(metadata) { }

        public IToople[] Tooples => _tooples;

        public override object GetValue(int i)
        {
            int tuple0FieldCount = _tooples[0].FieldCount;
            if (i < tuple0FieldCount)
            {
                return _tooples[0][i];
            }

            // Example: with 3 left fields and 2 right, index 4 reads right field 1 and index 5
            // throws.
            if (i < tuple0FieldCount + _tooples[1].FieldCount)
            {
                return _tooples[1][i - tuple0FieldCount];
            }

            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Writes go through to the child tuples, so they change the children themselves.
        /// </summary>
        public override void SetValue(int i, object value)
        {
            int tuple0FieldCount = _tooples[0].FieldCount;
            if (i < tuple0FieldCount)
            {
                _tooples[0][i] = value;
                return;
            }

            if (i < tuple0FieldCount + _tooples[1].FieldCount)
            {
                _tooples[1][i - tuple0FieldCount] = value;
                return;
            }

            throw new IndexOutOfRangeException();
        }

        public override IToople Copy()
        {
            return new ReadOnlyToople(this);
        }
    }
}
