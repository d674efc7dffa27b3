/*
 * Declares the connection contracts: building commands, binding native commands to a connection
 * and opening transactions. It also declares a context that supplies connection settings and
 * unopened native connections, and a typed connection variant that exposes its native connection.
 */
using System;
using System.Data;
using System.Net;

namespace ValteMex.Database.Client
{
    [BehaviorAPI("ICommandBuilder")]
    public interface ICommandBuilder
    {
        IExecutableCommand Command(DataCommand commandInfo);
    }

    public interface IConnection : ICommandBuilder, IDisposable
    {
        void ConnectCommand(IDbCommand command); // sets Transaction, Connection and CommandTimeout properties
        ITransaction OpenTransaction(IsolationLevel isolationLevel = default);
        /// <summary>
        /// In DatabaseConnection this throws when the adapter is disposed or the native connection
        /// is closed or broken.
        /// </summary>
        void AssertConnection();
    }

    public interface IConnectionContext<out TDbConnection> : IDisposable
        where TDbConnection : class, IDbConnection
    {
        string UnsafeConnectionString { get; }
        TDbConnection UnsafeCreateConnection();
        NetworkCredential UnsafeNetworkCredential { get; }
    }

    public interface IConnection<out TDbConnection> : IConnection
        where TDbConnection : class, IDbConnection
    {
        TDbConnection NativeConnection { get; }
        /// <summary>
        /// Hides the untyped OpenTransaction with one that returns a typed transaction.
        /// </summary>
        new ITransaction<TDbConnection> OpenTransaction(IsolationLevel isolationLevel = default);
    }
}
