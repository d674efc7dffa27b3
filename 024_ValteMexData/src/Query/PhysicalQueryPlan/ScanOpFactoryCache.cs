/*
 * Keeps scan operator factories keyed by table full name, compared case-insensitively, and builds
 * a scan operator for an entity reference by passing its columns as an array to the factory
 * registered under its table's name.
 */
namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ValteMex.Data.SWQL.AST;

    internal class ScanOpFactoryCache
    {
        /// <summary>
        /// Dictionary of scan operators, keyed on the entity name defined by the table for the CLR underlying this operator
        /// </summary>
        private Dictionary<string, ScanOpFactoryBase> scanOpFactories =
            new Dictionary<string, ScanOpFactoryBase>(StringComparer.OrdinalIgnoreCase);

        public ScanOp MakeScanOperator(EntityRef entityRef)
        {
            if (entityRef == null) throw new ArgumentNullException("entityRef");

            // An unregistered table raises InvalidOperationException that names it; because of
            // OrdinalIgnoreCase, a key of DBO.USERS also matches dbo.Users.
            if (!this.scanOpFactories.ContainsKey(entityRef.Table.FullName))
            {
                throw new InvalidOperationException(
                    string.Format("No scan operator for data source {0}", entityRef.Table.FullName));
            }

            var columns = entityRef.Columns.ToArray();

            var scanOp = this.scanOpFactories[entityRef.Table.FullName].MakeScanOp(columns);

            return scanOp;
        }

        /// <summary>
        /// The live dictionary is returned, so factories registered through it are the ones
        /// MakeScanOperator looks up.
        /// </summary>
        public Dictionary<string, ScanOpFactoryBase> ScanOpFactories
        {
            get { return this.scanOpFactories; }
        }
    }
}
