using System;
using System.Data;
using System.Data.Common;
using ValteMex.InformationService.Contract2;

namespace ValteMex.InformationService.InformationServiceClient
{
    /// <summary>
    /// A SWQL query with its parameters, run on an information service connection.
    /// </summary>
    public class InformationServiceCommand : DbCommand
    {
        private readonly InformationServiceParameterCollection parameters = new InformationServiceParameterCollection();

        public InformationServiceCommand()
            : this(string.Empty, null)
        {
        }

        public InformationServiceCommand(string commandText)
            : this(commandText, null)
        {
        }

        public InformationServiceCommand(string commandText, InformationServiceConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType
        {
            get { return CommandType.Text; }
            set
            {
                if (value != CommandType.Text)
                    throw new NotSupportedException("Only SWQL text commands are supported.");
            }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new InformationServiceConnection Connection { get; set; }

        public new InformationServiceParameterCollection Parameters => parameters;

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (InformationServiceConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection => parameters;

        protected override DbTransaction DbTransaction { get; set; }

        public new InformationServiceDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new InformationServiceDataReader ExecuteReader(CommandBehavior behavior)
        {
            if (Connection == null)
                throw new InvalidOperationException("The command has no connection.");
            if (Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection is not open.");

            var bag = new PropertyBag();
            foreach (InformationServiceParameter parameter in parameters)
                bag[parameter.ParameterName.TrimStart('@')] = parameter.Value == DBNull.Value ? null : parameter.Value;

            var reader = new InformationServiceDataReader(Connection.Proxy.Query(new QueryXmlRequest(CommandText, bag)));
            if ((behavior & CommandBehavior.CloseConnection) != 0)
                reader.Closed += (s, e) => Connection.Close();
            return reader;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        public override object ExecuteScalar()
        {
            using (InformationServiceDataReader reader = ExecuteReader())
                return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
        }

        public override int ExecuteNonQuery()
        {
            throw new NotSupportedException("SWQL queries only read; use the proxy's Create, Update, Delete or Invoke.");
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new InformationServiceParameter();
        }
    }
}
