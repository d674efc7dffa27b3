using System;

namespace ValteMex.NTM.Common.Helpers
{
    public static class MapVersionHelper
    {
        /// <summary>
        /// How the map's version stands against the program's: Newer when the map was written by a later version.
        /// </summary>
        public static VersionCheckResult CompareMapVersions(string mapVersion, string programVersion)
        {
            var compared = new Version(mapVersion).CompareTo(new Version(programVersion));
            return compared == 0 ? VersionCheckResult.Equals : compared > 0 ? VersionCheckResult.Newer : VersionCheckResult.Older;
        }
    }
}
