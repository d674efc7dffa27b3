/*
 * Reports the running SWA version as the file version of the executing assembly, read again on
 * every access of Version.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace ValteMex.Administration.Update
{
    public interface ISwaVersionProvider
    {
        Version Version { get; }
    }

    public class SwaVersionProvider : ISwaVersionProvider
    {
        public Version Version => GetVersion();

        private Version GetVersion()
        {
            // A file version that is not in dotted numeric form makes the Version constructor
            // throw.
            return new Version(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
        }
    }
}
