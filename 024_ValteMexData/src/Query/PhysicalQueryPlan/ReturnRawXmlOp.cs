/*
 * Two physical operators that pass their one child's field metadata and rows through unchanged.
 * They add no processing, so the tuples they yield are exactly those of the child. The two types
 * differ only by name, which lets raw and auto XML output be told apart in the plan.
 */
namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class ReturnRawXmlOp : SingleInputOp
    {
        public ReturnRawXmlOp(OpBase input)
            : base(input)
        {
           
        }


        public override ReadOnlyCollection<FieldMetadata> FieldMetadata
        {
            get { return Children[0].FieldMetadata; }
        }

        public override IEnumerator<Tuple> GetEnumerator()
        {
            return Children[0].GetEnumerator();
        }
    }

    public class ReturnAutoXmlOp : SingleInputOp
    {
        public ReturnAutoXmlOp(OpBase input) : base (input)
        {
        }

        public override ReadOnlyCollection<FieldMetadata> FieldMetadata
        {
            get { return Children[0].FieldMetadata; }
        }

        public override IEnumerator<Tuple> GetEnumerator()
        {
            return Children[0].GetEnumerator();
        }
    }
}
