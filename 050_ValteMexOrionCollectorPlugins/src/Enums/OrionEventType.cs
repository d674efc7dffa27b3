/*
 * Lists the event type codes with explicit numbers, so the order of members in the source does not
 * change any value. Groups are not sorted by number: InterfaceEnabled is 22, placed among codes 10
 * to 19. Wide gaps sit between ranges, such as from 221 to 1000.
 */
namespace ValteMex.Orion.Collector.Plugins.Enums
{
	public enum OrionEventType
	{
		NodeDown = 1,
		NodeWarning = 2,
		NodeUp = 5,
		NodeDeleted = 8,
		NodeAdded = 9,
		NodeUnmanage = 40,
		NodeManage = 41,
		PcuAdded = 50,
		PcuDeleted = 51,

		InterfaceDown = 10,
		InterfaceUp = 11,
		InterfaceShutdown = 12,
		InterfaceEnabled = 22,
		InterfaceUnknown = 13,
		InterfaceAdded = 16,
		InterfaceDeleted = 17,
		InterfaceRemapped = 18,
		InterfaceChanged = 19,
		InterfaceUnmanage = 140,
		InterfaceManage = 141,

		NodeRebooted = 14,
		CriticalSystem = 15,

		MonitoringStarted = 20,
		MonitoringStopped = 21,

		InterfaceDisappeared = 23,
		InterfaceReappeared = 24,

		Failover = 25,
		Failback = 26,

		NodeChanged = 100,

		ObjectSubTypeChanged = 99,

		VolumeRemapped = 200,
		VolumeChanged = 201,
		VolumeAdded = 202,
		VolumeDeleted = 203,
		VolumeDisappeared = 210,
		VolumeReappeared = 211,
		VolumeUnmanage = 220,
		VolumeManage = 221,

		Info = 1000,
		Warn = 1001,
		Critical = 1002,

		AlertTriggered = 5000,
		AlertReset = 5001
	}

}
