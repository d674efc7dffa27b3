/*
 * Keeps notification items in a ConcurrentDictionary keyed by each item's Code, so at most one
 * item is stored per code. Add, get, remove and lookup go straight to the dictionary, and a
 * missing code yields null rather than an exception. Notifications returns a snapshot array built
 * from the dictionary's values.
 */
using ValteMex.Netflow.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
// ReSharper disable HeapView.CanAvoidClosure

namespace ValteMex.Netflow.Common.Notifications
{
    internal class NetflowNotificator : INetflowNotificator
    {
        /// <summary>
        /// Each read builds a new array, so later adds or removals do not change an array that was
        /// already returned; the items themselves are shared.
        /// </summary>
        public NetflowNotificationItem[] Notifications => EnumerateNotifications().ToArray();

        private ConcurrentDictionary<Guid, NetflowNotificationItem> notifications =
            new ConcurrentDictionary<Guid, NetflowNotificationItem>();

        public NetflowNotificator()
        {
        }

        public void Clear()
        {
            notifications.Clear();
        }

        public bool Contains(Guid code)
        {
            return notifications.ContainsKey(code);
        }

        public void AddOrUpdate(NetflowNotificationItem notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException(nameof(notification));
            }

            // For an existing code, a different instance is copied onto the stored item with
            // CopyTo, and CopyTo's return value is stored. Passing the same instance again leaves
            // it untouched. Under contention ConcurrentDictionary may run this delegate more than
            // once.
            notifications.AddOrUpdate(
                notification.Code, notification, 
                (code, item) => !ReferenceEquals(notification, item) ? notification.CopyTo(item) : item);
        }

        public NetflowNotificationItem GetOrAdd(NetflowNotificationItem notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException(nameof(notification));
            }
            // When the code already exists this returns the stored item, which may not be the
            // argument passed in.
            return notifications.GetOrAdd(notification.Code, notification);
        }

        public NetflowNotificationItem TryRemove(Guid code)
        {
            NetflowNotificationItem notification;
            if (!notifications.TryRemove(code, out notification)) return null;

            return notification;
        }

        public NetflowNotificationItem TryGet(Guid code)
        {
            NetflowNotificationItem notification;
            if (!notifications.TryGetValue(code, out notification)) return null;

            return notification;
        }

        private IEnumerable<NetflowNotificationItem> EnumerateNotifications()
        {
            foreach (var notification in notifications.Values)
            {
                yield return notification;
            }
        }
    }
}
