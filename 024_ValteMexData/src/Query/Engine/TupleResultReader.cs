/*
 * Serves the rows of a compiled physical plan through IQueryResultReader. Rows come from the
 * plan's enumerator, which BeginEnumeration creates, or MoveNext on first use. The indexer by
 * position and GetValue read the current tuple. Field count, types and names come from the root
 * operator's metadata, so they can be read before enumeration starts. Lookup by name and Query
 * throw NotSupportedException, and the error list is always empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Data.Utility;
using ValteMex.Data.SWQL;
using ValteMex.Data.Query.PhysicalQueryPlan;

namespace ValteMex.Data.Query.Engine
{
    internal class TupleResultReader : IQueryResultReader
    {
        private IEnumerator<IToople> enumerator;

        internal TupleResultReader(PhysicalQueryPlan.PhysicalQueryPlan queryPlan)
        {
            this.queryPlan = queryPlan ?? throw new ArgumentNullException("queryPlan");
        }

        public void BeginEnumeration()
        {
            // Each call starts a fresh enumeration from the plan.
            this.enumerator = queryPlan.GetEnumerator();
        }

        public bool MoveNext()
        {
            // The lazy start lets callers go straight to MoveNext without calling
            // BeginEnumeration.
            if (this.enumerator == null) { this.BeginEnumeration(); }
            return this.enumerator.MoveNext();
        }

        public int FieldCount
        {
            get
            {
                return this.queryPlan.Root.ToopleMetadata.Fields.Count;
            }
        }

        public Type GetFieldType(int index)
        {
            return TypeHelper.GetType(this.queryPlan.Root.ToopleMetadata.Fields[index].FieldType);
        }

        public string GetName(int index)
        {
            // The name is only the last segment of the field's XML path, so two fields whose paths
            // end in the same segment report the same name.
            return this.queryPlan.Root.ToopleMetadata.Fields[index].XmlPath.Segments.Last().Name;
        }

        public IQueryExpr Query
        {
            get { throw new NotSupportedException(); }
        }

        public IEnumerable<ErrorMessage> ErrorMessages
        {
            get { return Enumerable.Empty<ErrorMessage>(); }
        }

        public object this[int index]
        {
            // Values can be read only after MoveNext has returned true; before the first MoveNext
            // the enumerator is null.
            get { return this.enumerator.Current[index]; }
        }

        public object this[string name]
        {
            get { throw new NotSupportedException(); }
        }

        public object GetValue(int index)
        {
            return enumerator.Current.GetValue(index);
        }
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check covers a reader that was disposed without ever being enumerated.
                enumerator?.Dispose();
            }
        }
        private readonly PhysicalQueryPlan.PhysicalQueryPlan queryPlan;
    }
}
