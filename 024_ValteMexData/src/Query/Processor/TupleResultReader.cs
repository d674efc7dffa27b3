using System;

namespace ValteMex.Data.Query.Processor
{
    using System.Collections.Generic;
    using System.Xml;
    using ValteMex.Data.Query.PhysicalQueryPlan;
    using ValteMex.Data.SWQL.AST;
    using ValteMex.Data.Utility;

    /// <summary>
    /// Reader that proxies reads to a wrapped <see cref="OpBase"/>.
    /// </summary>
    public class TupleResultReader : IDetailedQueryResultReader
    {
        private readonly bool flatten;

        private readonly EntityRef rootEntity;

        private IEnumerator<Tuple> enumerator;

        private OpBase projectOp;

        private QueryExpr query;

        /// <summary>
        /// Initializes a new instance of the <see cref="TupleResultReader"/> class.
        /// </summary>
        /// <param name="projectOp">
        /// The project Op.
        /// </param>
        /// <param name="rootEntity">
        /// The root Entity.
        /// </param>
        /// <param name="flatten">
        /// The flatten.
        /// </param>
        /// <param name="query">
        /// The query.
        /// </param>
        public TupleResultReader(OpBase projectOp, EntityRef rootEntity, bool flatten, QueryExpr query)
        {
            if (projectOp == null)
            {
                throw new ArgumentNullException("projectOp");
            }

            if (rootEntity == null)
            {
                throw new ArgumentNullException("rootEntity");
            }

            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            this.projectOp = projectOp;
            this.rootEntity = rootEntity;
            this.flatten = flatten;
            this.query = query;
        }

        /// <summary>
        /// Begins the enumeration.
        /// </summary>
        public void BeginEnumeration()
        {
            // Calling this again replaces the enumerator without disposing the old one, and
            // enumeration restarts from the operator.
            this.enumerator = this.projectOp.GetEnumerator();
        }

        /// <summary>
        /// Moves the next.
        /// </summary>
        /// <returns>
        /// True if success.
        /// </returns>
        public bool MoveNext()
        {
            // Enumeration starts lazily on the first MoveNext, so callers need not call
            // BeginEnumeration.
            if (this.enumerator == null)
            {
                this.BeginEnumeration();
            }

            return this.enumerator.MoveNext();
        }

        /// <summary>
        /// Gets the field count.
        /// </summary>
        /// <value>The field count.</value>
        public int FieldCount
        {
            // Field count comes from the operator metadata, so it is known before any row has been
            // read.
            get { return this.projectOp.FieldMetadata.Count; }
        }

        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        /// <param name="index">index.</param>
        /// <returns>Field type.</returns>
        public Type GetFieldType(int index)
        {
            return TypeHelper.GetType(this.projectOp.FieldMetadata[index].FieldType);
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>Name.</returns>
        public string GetName(int index)
        {
            return this.projectOp.FieldMetadata[index].Name;
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <value>The fields.</value>
        public int Fields
        {
            // Returns the same count as FieldCount.
            get { return this.projectOp.FieldMetadata.Count; }
        }

        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <value>The query.</value>
        public QueryExpr Query
        {
            get { return this.query; }
        }

        /// <summary>
        /// Gets the current row's value at the specified index.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// The value of the field at the specified shape member.  If the value of the field is null, this property will STILL return null.
        /// </returns>
        /// <param name="index">The field to retrieve.</param>
        public object this[int index]
        {
            // Valid only after MoveNext has returned true; before the first MoveNext the
            // enumerator is null and this throws.
            get
            {
                return this.enumerator.Current[index];
            }
        }

        /// <summary>
        /// This indexer is not supported and will throw an exception.
        /// </summary>
        /// <param name="name">ignored.</param>
        /// <returns>Value.</returns>
        public object this[string name]
        {
            // Lookup by name always throws; fields must be read by index.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>Value.</returns>
        public object GetValue(int index)
        {
            // Like the indexer, this needs a current row from a successful MoveNext.
            return this.enumerator.Current.GetValue(index);
        }

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>Value.</returns>
        public DateTime GetDateTime(int index)
        {
            return this.enumerator.Current.GetDateTime(index);
        }

        /// <summary>
        /// Called when resources should be cleaned up.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The enumerator exists only once enumeration has started, so disposing a reader that
            // was never read does nothing.
            if (disposing && this.enumerator != null)
            {
                this.enumerator.Dispose();
            }
        }

        /// <summary>
        /// Gets the root entity.
        /// </summary>
        /// <returns>Root entity.</returns>
        public EntityRef GetSchema()
        {
            return this.rootEntity;
        }

        /// <summary>
        /// Gets a value indicating whether results should be flattened.
        /// </summary>
        /// <value><c>true</c> if flatten; otherwise, <c>false</c>.</value>
        public bool Flatten
        {
            get { return this.flatten; }
        }

        /// <summary>
        /// Dumps the query plan.
        /// </summary>
        /// <param name="writer">The xml Writer.</param>
        public void DumpQueryPlan(XmlWriter writer)
        {
            // Writes the physical plan rooted at the project operator into the supplied XML
            // writer.
            new PhysicalQueryPlanDumper(writer).Dump(this.projectOp);
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <value>The fields.</value>
        public IEnumerable<FieldMetadata> FieldMetadata
        {
            get
            {
                return this.projectOp.FieldMetadata;
            }
        }
    }
}
