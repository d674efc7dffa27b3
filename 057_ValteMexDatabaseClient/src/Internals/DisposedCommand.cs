/*
 * Placeholder command that stands for a command already disposed: one shared instance implements
 * IDbCommand explicitly, and every member throws the exception built by the inherited Disposed(),
 * except Cancel, which does nothing, and ToString.
 */
using System.Data;

namespace ValteMex.Database.Client.Internals
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage, BehaviorAPI("DisposedCommand")]
    internal sealed class DisposedCommand : DisposedAny, IDbCommand
    {
        /// <summary>
        /// Holds no per-use state, so the single instance can be handed out wherever a disposed
        /// command is needed.
        /// </summary>
        public static readonly IDbCommand Instance = new DisposedCommand();

        /// <summary>
        /// Cancelling a command that is gone has nothing to stop, so this is a no-op instead of a
        /// throw.
        /// </summary>
        void IDbCommand.Cancel()
        {
        }

        void IDbCommand.Prepare()
        {
            throw Disposed();
        }

        IDbDataParameter IDbCommand.CreateParameter()
        {
            throw Disposed();
        }

        int IDbCommand.ExecuteNonQuery()
        {
            throw Disposed();
        }

        IDataReader IDbCommand.ExecuteReader()
        {
            throw Disposed();
        }

        IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior)
        {
            throw Disposed();
        }

        object IDbCommand.ExecuteScalar()
        {
            throw Disposed();
        }

        IDbConnection IDbCommand.Connection
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        IDbTransaction IDbCommand.Transaction
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        string IDbCommand.CommandText
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        int IDbCommand.CommandTimeout
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        CommandType IDbCommand.CommandType
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        /// <summary>
        /// Even reading the parameter collection throws, so no caller can add parameters to a
        /// disposed command.
        /// </summary>
        IDataParameterCollection IDbCommand.Parameters => throw Disposed();

        UpdateRowSource IDbCommand.UpdatedRowSource
        {
            get => throw Disposed();
            set => throw Disposed();
        }

        public override string ToString()
        {
            return "(Disposed IDbCommand)";
        }
    }
}
