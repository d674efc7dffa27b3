using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
    /// <summary>
    /// Keeps the schema until the notification provider reports a schema change.
    /// </summary>
    public class PubSubSchemaCache : ISingleValueCache<SwisSchema>
    {
        private readonly object sync = new object();
        private SwisSchema value;

        public PubSubSchemaCache(NotificationSubscribtionProvider notificationProvider)
        {
            if (notificationProvider == null) throw new ArgumentNullException(nameof(notificationProvider));
            notificationProvider.SchemaChanged += (sender, args) =>
            {
                lock (sync)
                    value = null;
            };
        }

        public SwisSchema GetOrAdd(Func<SwisSchema> source)
        {
            lock (sync)
                return value ?? (value = source());
        }
    }

    /// <summary>
    /// Reports SWIS schema changes to the schema cache. No part implements a SWIS subscription
    /// (the SWIS proxy has no subscribe call), so a change is reported only through Notify.
    /// </summary>
    public class NotificationSubscribtionProvider
    {
        private readonly IInformationServiceProxyCreator proxyCreator;

        public NotificationSubscribtionProvider(IInformationServiceProxyCreator proxyCreator)
        {
            this.proxyCreator = proxyCreator ?? throw new ArgumentNullException(nameof(proxyCreator));
        }

        public event EventHandler SchemaChanged;

        public void Notify()
        {
            SchemaChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
