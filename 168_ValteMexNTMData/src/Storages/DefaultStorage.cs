namespace ValteMex.NTM.Data.Storages
{
    /// <summary>
    /// The map database store: the data accessors take their connection provider from it.
    /// </summary>
    public class DefaultStorage : StoreBase
    {
        public DefaultStorage(ConnectionProviderBase connection)
        {
            Connection = connection;
        }

        public ConnectionProviderBase Connection { get; private set; }

        public override void Dispose()
        {
            Connection.Dispose();
        }
    }
}
