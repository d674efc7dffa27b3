/*
 * Produces a name that does not clash, ignoring case, with any entry in the list. It tries the
 * plain name, then a copy form, then numbered copy forms taken from resource format strings.
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValteMex.Orion.LogMgmt.Strings;

	public class NameProvider
	{
		public string GetUniqueName(string name, IList<string> existingNames)
		{
			return !this.IsNameUsed(name, existingNames) ? name : this.GetCopyName(name, existingNames);
		}

		public string GetCopyName(string name, IList<string> existingNames)
		{
			var copyName = string.Format(Resources.Rules_DuplicatedRuleName, name);
            if (!this.IsNameUsed(copyName, existingNames))
            {
                return copyName;
            }

            // Counting starts at 2 because the uncounted copy form stands for the first copy. For
            // example, if "X" and its copy form are both taken, the counter form with 2 is tried
            // next. Each attempt scans the whole list.
            for (var i = 2; i < int.MaxValue; i++)
            {
                copyName = string.Format(Resources.Rules_DuplicatedRuleNameWithCounter, i, name);
                if (!this.IsNameUsed(copyName, existingNames))
                {
                    return copyName;
                }
            }

            throw new InvalidOperationException("Can't create unique name, there exists too much copies of " + name);
		}

        private bool IsNameUsed(string name, IEnumerable<string> names)
        {
            return names.Any(n => string.Equals(n, name, StringComparison.InvariantCultureIgnoreCase));
        }
	}
}
