/*
 * Reports applications removed by IPAM collision resolution. PublishCollisionsResolvedEvent builds
 * one event message that lists each application name once and passes it to the publish delegate.
 * It then logs a detailed warning. The public constructor wires the delegate to InsertEvent, which
 * stores the event for the current engine through EventsDAL. The internal constructor accepts any
 * delegate instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Internationalization.Annotations;
using ValteMex.Logging;
using ValteMex.Netflow.Contracts.IPGroups;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers
{
	public class IpamSynchronizationEventPublisher : IIpamSynchronizationEventPublisher
	{
		private static readonly Log log = new Log();
		private readonly IEngineDAL engineDAL;
		private readonly Action<NetFlowEventType, string> publishEvent;

		public IpamSynchronizationEventPublisher(IEngineDAL engineDAL)
		{
			if (engineDAL == null)
				throw new ArgumentNullException(nameof(engineDAL));

			this.engineDAL = engineDAL;
			this.publishEvent = InsertEvent;
		}

		internal IpamSynchronizationEventPublisher(IEngineDAL engineDAL, Action<NetFlowEventType, string> publishEvent)
		{
			if (engineDAL == null)
				throw new ArgumentNullException(nameof(engineDAL));
			this.engineDAL = engineDAL;
			this.publishEvent = publishEvent;
		}

		/// <summary>
		/// Throws on null and returns quietly for an empty collection. Example: collisions for app
		/// 3 with groups X and Y, plus one for app 8, produce a single event that names each app
		/// once.
		/// </summary>
		public void PublishCollisionsResolvedEvent([NotNull] IReadOnlyCollection<ApplicationCollision> collisions)
		{
			if (collisions == null)
				throw new ArgumentNullException(nameof(collisions));

			if (!collisions.Any())
				return;

			var applicationNames = collisions
				.GroupBy(x => x.ApplicationId)
				.Select(x => x.First().ApplicationName);

			var msg = string.Format(Resources.NTAEvent_IPAMSynchronizationApplicationDeletedDueToCollisions_Message, String.Join(", ", applicationNames));
			publishEvent(NetFlowEventType.IpamSynchronizationDeletedApplications, msg);

			if (log.IsWarnEnabled)
				log.Warn("IPAM synchronization: The following applications were deleted due to conflicts in the applications and their associated IP address groups: " + string.Join(", ", GetMessageForLog(collisions)));
		}

		/// <summary>
		/// Writes one entry per application, such as "Name (3; protocol; Port: 80; IP Address
		/// Groups: X, Y)". Port -1 appears as Multiport. The group part is dropped when every group
		/// name is null or empty.
		/// </summary>
		private string GetMessageForLog(IReadOnlyCollection<ApplicationCollision> collisions)
		{
			StringBuilder applicationsLog = new StringBuilder();
			foreach(var group in collisions.GroupBy(x => x.ApplicationId))
			{
				var app = group.First();
				var portLog = app.ApplicationPort == -1 ? "Multiport" : $"Port: {app.ApplicationPort}";
				var ipGroupsLog = group.All(x => string.IsNullOrEmpty(x.IpGroupName)) ? string.Empty
					: "; IP Address Groups: " + string.Join(", ", group.Select(x => x.IpGroupName));
				if (applicationsLog.Length > 0)
					applicationsLog.Append(", ");
				applicationsLog.Append($"{app.ApplicationName} ({app.ApplicationId}; {app.ApplicationProtocol}; {portLog}{ipGroupsLog})");
			}

			return applicationsLog.ToString();
		}

		private void InsertEvent(NetFlowEventType eventType, string message)
		{
			EventsDAL.InsertEvent(engineDAL.GetMyEngineId(), 0, "N", (int) eventType, message);
		}
	}
}
