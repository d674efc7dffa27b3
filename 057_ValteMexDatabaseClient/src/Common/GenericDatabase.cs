/*
 * Ready-to-use database client for any DbConnection type with a parameterless constructor, pairing
 * CommonDatabase's behavior with a GenericContext.
 */
using System.Data.Common;
using ValteMex.Database.Client.Behaviors;
using System.Net;

namespace ValteMex.Database.Client.Common
{
    /// <summary>
    /// N.B. subclasses are required to add [BehaviorAPI] type descriptor
    /// </summary>
    [BehaviorAPI("GenericDatabase")]
    public class GenericDatabase<TDbConnection> : CommonDatabase<TDbConnection>
         where TDbConnection : DbConnection, new()
    {
        #region Constructor(s)
        public GenericDatabase(string connectionString, NetworkCredential credential=null)
            : base(connectionString, credential)
        { }
        #endregion

        #region IDatabaseBehavior
        protected override IConnectionContext<TDbConnection> CreateContext()
        {
            // A new context is created for every open, and DatabaseClient disposes it once the
            // connection has been created, opened and wrapped.
            return new GenericContext<TDbConnection>(this);
        }
        #endregion
    }
}
