using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Gen4.Store
{
    /// <inheritdoc />
    public class VirtualHardwareDetails : IHardwareDetails {
        /// <summary>Create an instance with a provider that, unless overridden will return no alternate keys.  The provider
        /// must return an distinct set of non-null alternate keys which are complementary to and don't repeat the PrimaryKey.
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <param name="provider"></param>
        public VirtualHardwareDetails(byte[] primaryKey, System.Func<IEnumerable<byte[]>> provider = null) {
            // With no provider there are no alternate keys; the provider is called again on each
            // AlternateKeys read.
            _provider = provider ?? System.Linq.Enumerable.Empty<byte[]>;
            // The key is stored as given; null is not checked, and node lock code needs at least 4
            // bytes.
            PrimaryKey = primaryKey;
        }

        public byte[] PrimaryKey { get; }

        public IEnumerable<byte[]> AlternateKeys => _provider();

        private readonly System.Func<IEnumerable<byte[]>> _provider;
    }
}
