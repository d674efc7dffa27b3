/*
 * Splits integer ids into comma-separated strings of at most itemsPerGroup ids each, formatting
 * every id with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ValteMex.Netflow.Utils
{
	public static class SqlStorageHelper
	{
		// do not touch!
		public const int DefaultCollate = 500;

		public static IEnumerable<string> JoinIds(IEnumerable<int> ids, int itemsPerGroup = DefaultCollate)
		{
			List<string> result = new List<string>();
			StringBuilder sb = new StringBuilder();
			int counter = 0;
			bool first = true;
			
			foreach (int i in ids)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					sb.Append(",");
				}

				sb.Append(i.ToString(CultureInfo.InvariantCulture));
				counter++;

				// Flushes a full group and starts the next; ids 1 to 5 with size 2 give "1,2",
				// "3,4", "5", and empty input gives an empty list.
				if (counter >= itemsPerGroup)
				{
					result.Add(sb.ToString());
					sb.Length = 0;
					counter = 0;
					first = true;
				}
			}

			if (sb.Length > 0)
			{
				result.Add(sb.ToString());
			}

			return result;
		}
	}
}
