/*
 * Parses the single InstallerPath argument that is left once the respawn marker has been removed.
 */
using System;

namespace ValteMex.Administration.Updater
{
    public class UpdateParameters
    {
        public string InstallerPath { get; private set; }

        public void Load(string[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args", "Parameter cannot be null.");
            }
            if (args.Length != 1)
            {
                throw new ArgumentException("Parameter should have single element.", "args");
            }

            // Leading -, / and \ are stripped and the text splits at the first '='. Example:
            // --installerpath=C:\x\y.msi gives name installerpath (index 13) and value C:\x\y.msi.
            string parameter = args[0].TrimStart('-', '/', '\\');
            int index = parameter.IndexOf('=');
            var name = index < 0 ? parameter : parameter.Substring(0, index);
            // The name comparison ignores case, so InstallerPath, installerpath and INSTALLERPATH
            // are all accepted.
            if (!string.Equals(name, "InstallerPath", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ApplicationException("'" + name + "' argument is not supported.");
            }
            // Without '=' the path is empty; with '=' the value keeps everything after the first
            // '=', including any further '=' characters.
            InstallerPath = index < 0 ? string.Empty : parameter.Substring(index + 1);
        }
    }
}
