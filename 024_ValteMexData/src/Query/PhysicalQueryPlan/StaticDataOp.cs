/*
 * Serves fixed in-memory rows as tuples. Each property becomes a field whose ordinal is its
 * position. Every data row is copied into one reused tuple before it is yielded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    class StaticDataOp : OpBase
    {
        private readonly ToopleMetadata toopleMetadata;

        private readonly object[][] data;

        public StaticDataOp(IEnumerable<IPropertyReference> properties, object[][] data, IQueryStatisticsService statisticsService) : base(statisticsService)
        {
            // The path is the property's parent alias with the literal "static", followed by the
            // property alias.
            var fields = properties.Select((p, i) => new FieldMetadata(i, p.Alias, p.Type,
                new XmlPath(new XmlPathSegment[] { new XmlPathEntity(p.Parent.Alias, "static"), new XmlPathProperty(p.Alias) }))).ToArray();

            this.toopleMetadata = new ToopleMetadata(fields);
            this.data = data;
        }

        internal override ToopleMetadata ToopleMetadata
        {
            get { return toopleMetadata; }
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            var toople = ToopleFactory.MakeToople(this.toopleMetadata);

            foreach (var dataRow in this.data)
            {
                // Each row must hold at least FieldCount values; extra values are ignored and null
                // becomes DBNull.
                for (int i = 0; i < toople.FieldCount; i++)
                {
                    toople[i] = dataRow[i] ?? DBNull.Value;
                }

                yield return toople;
            }
        }
    }
}
