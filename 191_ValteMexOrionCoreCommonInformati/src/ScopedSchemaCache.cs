using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
    /// <summary>
    /// Inside a SwisSchemaScope the schema is taken once and kept for the scope; outside one it
    /// comes from the inner cache.
    /// </summary>
    public class ScopedSchemaCache : ISingleValueCache<SwisSchema>
    {
        private readonly ISingleValueCache<SwisSchema> cache;

        public ScopedSchemaCache(ISingleValueCache<SwisSchema> cache)
        {
            this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
        }

        public SwisSchema GetOrAdd(Func<SwisSchema> source)
        {
            BoxedValue scoped = SwisSchemaScope.CurrentValue;
            if (scoped == null)
                return cache.GetOrAdd(source);
            return scoped.Value ?? (scoped.Value = cache.GetOrAdd(source));
        }

        internal sealed class BoxedValue
        {
            public SwisSchema Value { get; set; }
        }
    }

    /// <summary>
    /// Keeps the first value it is given.
    /// </summary>
    public class SingleValueCache<T> : ISingleValueCache<T> where T : class
    {
        private readonly object sync = new object();
        private T value;

        public T GetOrAdd(Func<T> source)
        {
            lock (sync)
                return value ?? (value = source());
        }
    }

    /// <summary>
    /// A schema source whose schema is kept in the given cache.
    /// </summary>
    public class CachingSwisSchemaSource : ISwisSchemaSource
    {
        private readonly ISwisSchemaSource source;
        private readonly ISingleValueCache<SwisSchema> cache;

        public CachingSwisSchemaSource(ISwisSchemaSource source, ISingleValueCache<SwisSchema> cache)
        {
            this.source = source ?? throw new ArgumentNullException(nameof(source));
            this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
        }

        public SwisSchema GetSwisSchema()
        {
            return cache.GetOrAdd(source.GetSwisSchema);
        }
    }
}
