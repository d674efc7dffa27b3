/*
 * Reduces each host entry to its first token, splitting on characters that mean something in
 * discovery profile custom properties. For example, "host1 #note" becomes "host1", and an entry
 * made only of such characters is dropped.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
	public static class HostListNormalizer
	{
		// these chars have special meaning in Discovery Profile custom properties
		private static readonly char[] _forbiddenChars = new[] { ' ', '#', '|', ',', '\t', '*', '?', '&', '%' };

		public static List<string> NormalizeHostNames(IEnumerable<string> bulkList)
		{
			var result = new List<string>();
			foreach (var element in bulkList)
			{
				string[] split = element.Split(_forbiddenChars, System.StringSplitOptions.RemoveEmptyEntries);
				if (split.Length > 0)
				{
					result.Add(split[0]);
				}
			}
			return result;
		}
	}
}
