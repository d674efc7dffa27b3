/*
 * Reads a named JSON configuration embedded as a manifest resource in this assembly and returns
 * its text.
 */
using System.IO;
using System.Reflection;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Configuration
{
    public class ConfigurationLoader : IConfigurationLoader
    {
        /// <summary>
        /// The id is spliced into the resource name, so "NPM" looks up
        /// ...Resources.Configuration.NPM.json. A missing resource returns null rather than
        /// throwing, which ProductConfiguration.TryToLoad treats as not found.
        /// </summary>
        public virtual string GetContent(string configId)
        {
            Stream stream = null;
            try
            {
                stream = Assembly.GetExecutingAssembly().
                GetManifestResourceStream(string.Format("ValteMex.Compatibility.Framework.Resources.Configuration.{0}.json", configId));
                if (stream == null)
                    return null;
                stream.Position = 0;
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }
    }
}
