/*
 * Cuts a string array to the leading items that SerializationSizeHelper says fit a byte budget;
 * errors are logged and the array is returned as is.
 */
using System;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.Contract.Utility;

namespace ValteMex.Orion.LogMgmt.Contract.Extensions
{
	public static class StringArrayExtensions
	{
		private static readonly Log Log = new Log();

		public static string[] Truncate(this string[] stringArray, Int32 maxSerializedBytes)
		{
			try
			{
				if (stringArray == null)
					return null;

				var itemsLimit = SerializationSizeHelper.CountItemsThatFit(stringArray, maxSerializedBytes);
				// If all items fit, the same instance returns; otherwise a new array keeps the
				// first itemsLimit, e.g. three of five.
				if (itemsLimit >= stringArray.Length)
					return stringArray;

				return stringArray.Take(itemsLimit).ToArray();
			}
			catch (Exception e)
			{
				Log.Error("DictionaryExtensions.Truncate failed", e);
			}

			return stringArray;
		}
	}
}
