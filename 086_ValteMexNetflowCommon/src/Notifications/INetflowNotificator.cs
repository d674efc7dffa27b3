/*
 * Holds notification items addressed by Guid code, exposes them as an array, and lets callers
 * clear, check, add, replace, fetch or remove them by code.
 */
using System;
using ValteMex.Netflow.Contracts;

namespace ValteMex.Netflow.Common.Notifications
{
    public interface INetflowNotificator
    {
        NetflowNotificationItem[] Notifications { get; }

        void Clear();

        bool Contains(Guid code);

        void AddOrUpdate(NetflowNotificationItem notification);

        NetflowNotificationItem GetOrAdd(NetflowNotificationItem notification);

        NetflowNotificationItem TryRemove(Guid code);

        NetflowNotificationItem TryGet(Guid code);
    }
}
