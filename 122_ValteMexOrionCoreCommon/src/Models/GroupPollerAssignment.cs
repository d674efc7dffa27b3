/*
 * Extends a poller assignment with an array of group key values. It also supplies a comparer that
 * treats two assignments as equal when those arrays match element by element, and hashes them from
 * the same elements.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Models
{
	public class GroupPollerAssignment : PollerAssignment
	{
		public class GroupKeyValuesEqualityComparer : IEqualityComparer<GroupPollerAssignment>
		{
			public bool Equals(GroupPollerAssignment x, GroupPollerAssignment y)
			{
				// Two null arrays count as equal, while one null array against a non-null one does
				// not.
				if (x.GroupKeyValues == null && y.GroupKeyValues == null)
				{
					return true;
				}
				if (x.GroupKeyValues == null || y.GroupKeyValues == null)
				{
					return false;
				}
				if (x.GroupKeyValues.Length != y.GroupKeyValues.Length)
				{
					return false;
				}
				for (int i = 0; i < x.GroupKeyValues.Length; i++)
				{
					if (!x.GroupKeyValues[i].Equals(y.GroupKeyValues[i]))
					{
						return false;
					}
				}
				return true;
			}

			public int GetHashCode(GroupPollerAssignment obj)
			{
				if (obj.GroupKeyValues == null)
				{
					return 0;
				}
				unchecked
				{
					// The hash starts at 17 and folds in each element as hash*31 plus its hash,
					// with null counting 0 and overflow wrapping; for example {1, 2} gives
					// (17*31+1)*31+2 = 16370.
					int hash = 17;
					foreach (object value in obj.GroupKeyValues)
					{
						hash = hash * 31 + (value != null ? value.GetHashCode() : 0);
					}
					return hash;
				}
			}
		}

		public object[] GroupKeyValues { get; set; }

		public GroupPollerAssignment()
		{
			GroupKeyValues = null;
		}
	}
}
