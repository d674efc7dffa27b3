/*
 * Supplies the connection string from storage on first access and reuses it afterwards, so each
 * provider instance reads storage at most once.
 */
namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    using System;

    public class LogConnectionStringProvider : IConnectionStringProvider
    {
        private readonly Lazy<string> lazyConnectionString;
        private readonly IConnectionStringStorage storage;

        public LogConnectionStringProvider(IConnectionStringStorage storage)
        {
            this.storage = storage ?? throw new ArgumentNullException(nameof(storage));
            // The true flag makes Lazy thread-safe, so concurrent first readers cause a single
            // storage read. An exception thrown by GetConnectionString is cached and rethrown on
            // every later access.
            this.lazyConnectionString = new Lazy<string>(this.GetConnectionString, true);
        }

        private string GetConnectionString()
        {
            var result = this.storage.GetConnectionString();
            if (result == null)
            {
                throw new InvalidOperationException("Connection string is not available");
            }

            return result;
        }

        public string ConnectionString => this.lazyConnectionString.Value;
    }
}
