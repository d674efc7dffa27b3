/*
 * Base for operators that read referenced properties: the constructor rejects a null array and
 * derives the output metadata from it once, which the property then returns unchanged.
 */
using System;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    abstract internal class ScanOp : OpBase
    {
        /// <summary>
        /// Kept for derived scans, which read the same array the metadata was built from.
        /// </summary>
        protected readonly PropertyRef[] referencedProperties;
        protected readonly ToopleMetadata toopleMetadata;

        protected ScanOp(PropertyRef[] referencedProperties, IQueryStatisticsService statisticsService) : base(statisticsService)
        {
            if (referencedProperties == null)
                throw new ArgumentNullException(nameof(referencedProperties));

            this.referencedProperties = referencedProperties;

            var fields = FieldMetadataFactory.Create(this.referencedProperties);
            toopleMetadata = new ToopleMetadata(fields);
        }

        internal override ToopleMetadata ToopleMetadata
        {
            get { return toopleMetadata; }
        }
    }
}
