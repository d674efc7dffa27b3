/*
 * Connection context that reads its connection string and credential from an ICommonDatabase
 * supplied at construction, leaving the building of the actual connection to subclasses.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Data.Common;
using ValteMex.Database.Client.Implement;

namespace ValteMex.Database.Client.Common
{
    /// <summary>
    /// N.B. subclasses are required to add [BehaviorAPI] type descriptor
    /// </summary>
    [BehaviorAPI("CommonContext")]
    public abstract class CommonContext<TDbConnection> : ConnectionContext<TDbConnection>
        where TDbConnection : DbConnection
    {
        ICommonDatabase<TDbConnection> Database { get; }
        protected internal CommonContext(ICommonDatabase<TDbConnection> database)
        {
            // A null database is rejected here, so the property getters below never dereference
            // null.
            this.Database = database ?? throw new ArgumentNullException(nameof(database));
        }
        //helpers
        public override string UnsafeConnectionString
        {
            // CommonDatabase's interface getter behind this property throws ArgumentNullException
            // when no connection string was given.
            get { return this.Database.SafeConnectionString; }
        }

        public override NetworkCredential UnsafeNetworkCredential 
        { 
            get { return this.Database.ConnectionCredential; } 
        }
    }
}
