/*
 * Contract that takes file paths and returns them ordered by version.
 */
namespace ValteMex.Packaging.Core.PostActions.Website
{
    using System.Collections.Generic;

    internal interface IPathsSorter
    {
        IEnumerable<string> OrderByVersion(IEnumerable<string> filePaths);
    }
}
