/*
 * Flags for alert updates; Acknowledged (1) and NoteChanged (2) combine to 3.
 */
using System;

namespace ValteMex.Orion.Core.Common.Notification
{
	[Flags]
	public enum AlertUpdatedNotificationType
	{
		None = 0,
		Acknowledged = 1,
		NoteChanged = 1 << 1
	}
}
