/*
 * Carries the non-null schema being resolved to each element's Resolve, together with the AddError
 * reporting that it inherits from ContextBase.
 */
using System;
using System.Security.AccessControl;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class ResolveContext : ContextBase
    {
        public ResolveContext(Schema schema)
        {
            _schema = schema;
            if(schema == null)
            {
                throw new ArgumentNullException("schema");
            }
        }

        private readonly Schema _schema;
        public Schema Schema { get { return _schema; } }
    }
}
