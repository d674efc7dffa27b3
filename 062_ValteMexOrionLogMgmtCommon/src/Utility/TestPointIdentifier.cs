namespace ValteMex.Orion.LogMgmt.Common.Utility
{
	using System;
	using ValteMex.Logging;

	/// <summary>
	/// Marker types derive from this; the type name forms the marker text.
	/// </summary>
	public class TestPointIdentifier
	{
		private static readonly Log Log = new Log();
		private static readonly string testPointStartMarker = ">>>>>";
		private static readonly string testPointEndMarker = "<<<<<";

		/// <summary>
		/// Checks if the given data string contains the marker for a test point of the given type.
		/// </summary>
		public static bool ContainsTestPoint<T>(string testData)
			where T : TestPointIdentifier
		{
			// Test points only count when debug logging is on, so normal runs never act on them.
			if (!Log.IsDebugEnabled)
			{
				return false;
			}

			try
			{
				var testPointType = typeof(T).Name;

				// For a type named Foo the marker is ">>>>>Foo<<<<<".
				var testPointMarker = testPointStartMarker + testPointType + testPointEndMarker;
				// Null data yields false.
				return testData?.Contains(testPointMarker) ?? false;
			}
			catch (Exception)
			{
				// We must not break this check if something goes wrong.
			}

			return false;
		}
	}
}
