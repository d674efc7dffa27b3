/*
 * Context for a website update, built through CreateDefault from the web root paths, the state
 * file, the task directories and the variables.
 */
namespace ValteMex.Packaging.Core.PostActions.Website
{
    using System.Collections.Generic;

    public sealed class UpdateWebsiteContext
    {
        public static UpdateWebsiteContext CreateDefault(
            string webRootPath,
            string webCompiledRootPath,
            string currentStateFilePath,
            string webCommittedTasksPath,
            string webPreparedTasksPath,
            IDictionary<string, string> variables)
        {
            return new UpdateWebsiteContext();
        }

        internal UpdateWebsiteContext()
        {
        }

        /// <summary>
        /// Only code in this assembly can set it; outside callers can only read whether the
        /// compiled website step failed.
        /// </summary>
        public bool CompiledWebsiteFailed { get; internal set; }
    }
}
