/*
 * Two fixed string-heap ids, the second always one below the first (9999999999).
 */
namespace ValteMex.Netflow.Common.FlowStorage
{
	public static class FlowStorageConstants
	{
		public static ulong StringHeapEmptyStringId
		{
			get { return 10000000000UL; }
		}

		public static ulong StringHeapNonExistingStringId
		{
			get { return StringHeapEmptyStringId - 1; }
		}
	}
}
