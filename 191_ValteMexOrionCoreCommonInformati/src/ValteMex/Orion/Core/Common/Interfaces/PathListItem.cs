using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    /// <summary>
    /// One navigation path of a white or black list, e.g. "Node.Interfaces.Volumes", with its
    /// steps.
    /// </summary>
    public class PathListItem
    {
        public PathListItem(string path)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
            NavigationPath = path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public string Path { get; }

        public IList<string> NavigationPath { get; }

        /// <summary>
        /// The path up to and including the step at the given index, e.g. 0 gives "Node".
        /// </summary>
        public string GetNavigationPath(int index)
        {
            return string.Join(".", NavigationPath.Take(index + 1));
        }

        public override bool Equals(object obj)
        {
            return obj is PathListItem other && string.Equals(Path, other.Path, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Path);
        }
    }
}
