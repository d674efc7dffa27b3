/*
 * Keeps the list of message bus host names, taken from the main server pool members, and rechecks
 * it every two minutes on a timer. When the pool has no members, the list falls back to a single
 * entry holding the main host server name. When a recheck returns a different sequence, the stored
 * list is replaced and HostAddressesChanged is raised. A failed load logs a warning and keeps the
 * previous list, and callers read the current list through GetHostAddresses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using ValteMex.HighAvailability.Contract.Model;
using ValteMex.Logging;
using ValteMex.MessageBus.Contract;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.HighAvailability.Api.DataAccess;

namespace ValteMex.Orion.Swis.PubSub.MessageBus;

internal class MessageBusTopologyProvider : IMessageBusTopologyProvider, IDisposable
{
	private static readonly Log _log = new Log();

	/// <summary>
	/// Used as a one-shot timer that the callback re-arms when it finishes, so two checks never run
	/// at the same time.
	/// </summary>
	private readonly Timer _timer;

	private readonly TimeSpan _hostChangeCheckInterval = TimeSpan.FromMinutes(2.0);

	private IReadOnlyCollection<string> _hosts;

	private readonly IPoolMemberReadOperationsDal _poolMemberReadOperationsDal;

	public MessageBusTopologyProvider()
		: this(new PoolMemberReadOperationsDal())
	{
	}

	public MessageBusTopologyProvider(IPoolMemberReadOperationsDal poolMemberReadOperationsDal)
	{
		_poolMemberReadOperationsDal = poolMemberReadOperationsDal;
		_hosts = LoadHostAddresses();
		// The period is infinite, so this fires only once after the first interval. The first load
		// has already run above, so _hosts is set before any check.
		_timer = new Timer(CheckForHostChanges, null, _hostChangeCheckInterval, Timeout.InfiniteTimeSpan);
	}

	private IReadOnlyCollection<string> LoadHostAddresses()
	{
		try
		{
			return LoadHostAddressesFromDatabase();
		}
		catch (Exception ex)
		{
			_log.Warn("Could not load updated message bus host list from database.", ex);
			// During construction _hosts is still null, so a failed first load yields an empty
			// list rather than null.
			return _hosts ?? new List<string>().AsReadOnly();
		}
	}

	private IReadOnlyCollection<string> LoadHostAddressesFromDatabase()
	{
		List<string> list = _poolMemberReadOperationsDal.GetMainServerPoolMembers().Select((PoolMember item) => item.MemberInfo.HostName).ToList();
		if (list.Count > 0)
		{
			return list;
		}
		return new ReadOnlyCollection<string>(new string[1] { InformationServiceConnectionProvider.GetMainHostServerName() });
	}

	private void CheckForHostChanges(object state)
	{
		IReadOnlyCollection<string> readOnlyCollection = LoadHostAddresses();
		// SequenceEqual is order-sensitive, so the same hosts returned in a new order, such as
		// "a;b" then "b;a", count as a change and raise the event.
		if (!_hosts.SequenceEqual(readOnlyCollection))
		{
			_log.InfoFormat("Detected message bus host change from {0} to {1}", Log(_hosts), Log(readOnlyCollection));
			_hosts = readOnlyCollection;
			OnHostAddressesChanged();
		}
		else
		{
			_log.Debug("No message bus host change detected.");
		}
		// Re-arming only after the check means each check starts two minutes after the previous
		// one ended, not on a fixed schedule.
		_timer.Change(_hostChangeCheckInterval, Timeout.InfiniteTimeSpan);
	}

	private static string Log(IEnumerable<string> items)
	{
		return string.Join(";", items);
	}

	public IReadOnlyCollection<string> GetHostAddresses()
	{
		return _hosts;
	}

	public event EventHandler<EventArgs> HostAddressesChanged;

	protected virtual void OnHostAddressesChanged()
	{
		this.HostAddressesChanged?.Invoke(this, EventArgs.Empty);
	}

	public void Dispose()
	{
		_timer.Dispose();
	}
}
