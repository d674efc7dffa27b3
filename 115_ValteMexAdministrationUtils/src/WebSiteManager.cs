/*
 * Finds, stops and removes IIS sites through Microsoft.Web.Administration, and deletes a site's
 * files from disk. Each public lookup opens its own ServerManager and turns any failure into a
 * warning and a null result. RemoveWebSite keeps one manager open so the site and its pool are
 * found, removed and committed together. Stopping polls the state once per second. The merged site
 * and pool status decides whether a stop is needed at all.
 */
namespace ValteMex.Administration.Utils
{
    using global::System;
    using global::System.Linq;
    using global::System.Runtime.InteropServices;
    using global::System.Threading;
    using Microsoft.Web.Administration;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Contract.Utils.Extensions;
    using SystemInterface.IO;

    public class WebSiteManager : IWebSiteManager
    {
        /// <summary>
        /// With a one-second poll, each wait is capped at about 100 seconds, after which it simply
        /// ends without error.
        /// </summary>
        private const int DefaultRetriesCount = 100;
        private readonly TimeSpan DefaultWaitTimeMs = TimeSpan.FromMilliseconds(1000);

        private readonly IDirectory directory;
        private readonly ILogger log;
        private readonly IFileHelper fileHelper;

        public WebSiteManager(Func<Type, ILogger> loggerFactory, IDirectory directory, IFileHelper fileHelper)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(fileHelper, nameof(fileHelper));

            this.log = loggerFactory.Invoke(typeof(WebSiteManager));
            this.directory = directory;
            this.fileHelper = fileHelper;
        }

        /// <summary>
        /// Any exception is logged as a warning and gives null, the same result as a site that does
        /// not exist.
        /// </summary>
        public Site FindSite(string siteName)
        {
            Require.NotNull(siteName, nameof(siteName));

            try
            {
                using (var manager = new ServerManager())
                {
                    return this.FindSiteInternal(siteName, manager);
                }
            }
            catch (Exception)
            {
                this.log.Warn("Failed getting IIS Site: " + siteName);
            }

            return null;
        }

        public ApplicationPool GetApplicationPool(Site site)
        {
            Require.NotNull(site, nameof(site));

            try
            {
                using (var manager = new ServerManager())
                {
                    return this.GetApplicationPoolInternal(site, manager);
                }
            }
            catch (Exception)
            {
                this.log.Warn("Failed getting application pool");
            }

            return null;
        }

        /// <summary>
        /// Merges site and pool state with the priority Stopping, then Stopped, then Starting,
        /// falling back to the site's own state. Example: site Started with pool Stopped gives
        /// Stopped; a pool that can't be found counts as Unknown, matches none of these, so the
        /// site state wins.
        /// </summary>
        public ObjectState GetSiteStatus(Site site)
        {
            Require.NotNull(site, nameof(site));

            var siteState = site.State;
            var applicationPoolState = this.GetApplicationPool(site)?.State ?? ObjectState.Unknown;

            if (siteState == ObjectState.Stopping || applicationPoolState == ObjectState.Stopping)
            {
                return ObjectState.Stopping;
            }

            if (siteState == ObjectState.Stopped || applicationPoolState == ObjectState.Stopped)
            {
                return ObjectState.Stopped;
            }

            if (siteState == ObjectState.Starting || applicationPoolState == ObjectState.Starting)
            {
                return ObjectState.Starting;
            }

            return siteState;
        }

        /// <summary>
        /// Acts only when the merged status is Started, so a site whose pool is already stopped is
        /// left alone. The site is stopped and waited on first, then its pool; neither wait fails
        /// if the state is never reached.
        /// </summary>
        public void StopSite(Site site)
        {
            Require.NotNull(site, nameof(site));

            if (this.GetSiteStatus(site) == ObjectState.Started)
            {
                this.log.Debug("Stopping web site : " + site.Name + "...");
                site.Stop();
                this.WaitUntilSiteState(site, ObjectState.Stopped, DefaultRetriesCount);

                var appPool = this.GetApplicationPool(site);
                if (appPool != null)
                {
                    appPool.Stop();
                    this.WaitUntilPoolState(appPool, ObjectState.Stopped, DefaultRetriesCount);
                }
            }
        }
        
        /// <summary>
        /// Null, empty or missing paths are only logged, and deletion errors are logged but never
        /// rethrown, so callers must check the directory afterwards, as RemoveWebSite does.
        /// </summary>
        public void ClearWebDirectory(string path)
        {
            if (string.IsNullOrEmpty(path) || !this.directory.Exists(path))
            {
                // Null is replaced only so the log message reads "null".
                path = path ?? "null";

                this.log.Debug("Provided path does not exist. Path : " + path);
                return;
            }

            try
            {
                this.log.Debug("Removing web site files from : " + path);
                this.fileHelper.DeleteDirectoryRecursively(path, Enumerable.Empty<string>());
            }
            #region "Catch Blocks"
            catch (AggregateException aggregateException)
            {
                this.log.Error("Error during deleting files from '" + path + "' directory, because of following errors:");
                aggregateException.InnerExceptions.ForEach(x => this.log.Error("Error: " + x.Message));
            }
            catch (Exception e)
            {
                this.log.Error("Clear web directory failed", e);
            }
            #endregion
        }

        /// <summary>
        /// Returns false only when an exception other than COMException occurs during the IIS work.
        /// Otherwise it reports whether the web directory is gone, or true when no removal was
        /// requested. A COMException is logged and falls through to that directory check.
        /// </summary>
        public bool RemoveWebSite(string siteName, string alternativeInstallPath, bool removeWebDir)
        {
            Require.NotNull(siteName, nameof(siteName));
            string webDir = null;

            try
            {
                using (var manager = new ServerManager())
                {
                    var site = this.FindSiteInternal(siteName, manager);
                    // The pool is taken from this same manager so that ApplicationPools.Remove and
                    // CommitChanges apply to it.
                    var appPool = site != null ? this.GetApplicationPoolInternal(site, manager) : null;

                    if (site != null)
                    {
                        // The physical path of the first application's first virtual directory is
                        // read before removal; a site without applications throws here and ends in
                        // the generic catch returning false, while the finally block still runs.
                        webDir = site.Applications[0].VirtualDirectories[0].PhysicalPath;

                        this.StopSite(site);
                        manager.Sites.Remove(site);
                        if (appPool != null)
                        {
                            manager.ApplicationPools.Remove(appPool);
                        }

                        manager.CommitChanges();
                        this.log.Debug("Web site : " + siteName + " was removed from IIS");
                    }
                }
            }
            catch (COMException comEx)
            {
                this.log.Warn("Failed removing web site. IIS is not installed.", comEx);
            }
            catch (Exception e)
            {
                this.log.Warn("Failed removing web site", e);
                return false;
            }
            finally
            {
                // Runs even after an exception; if no site was found, webDir stays null and
                // alternativeInstallPath is cleared instead.
                if (removeWebDir)
                {
                    this.ClearWebDirectory(webDir ?? alternativeInstallPath);
                }
                else
                {
                    this.log.Debug("Skip removing web site directory.");
                }
            }

            // Example: removeWebDir false gives true at once; removeWebDir true with the directory
            // still on disk after clearing gives false.
            return !removeWebDir || !this.directory.Exists(webDir ?? alternativeInstallPath);
        }

        private Site FindSiteInternal(string siteName, ServerManager manager)
        {
            var result = manager.Sites.FirstOrDefault(s => s.Name == siteName);
            if (result == null)
            {
                this.log.Debug("Web site : " + siteName + " was not found");
            }

            return result;
        }

        /// <summary>
        /// Only the first application's pool name is used; the result is null when the site has no
        /// applications or no pool bears that name.
        /// </summary>
        private ApplicationPool GetApplicationPoolInternal(Site site, ServerManager manager)
        {
            var application = site.Applications.FirstOrDefault();
            if (application != null)
            {
                return manager.ApplicationPools.FirstOrDefault(p => p.Name == application.ApplicationPoolName);
            }

            this.log.Debug("Application pool for web site : " + site.Name + " was not found");
            return null;
        }

        /// <summary>
        /// The state is checked before each one-second sleep, so i counts sleeps: a state reached
        /// after three sleeps logs "Waited 3000 ms", and a state already reached logs nothing.
        /// </summary>
        private void WaitUntilPoolState(ApplicationPool appPool, ObjectState state, int maxRetries)
        {
            int i;
            for (i = 0; appPool.State != state && i < maxRetries; i++)
            {
                Thread.Sleep(this.DefaultWaitTimeMs);
            }

            if (i > 0)
            {
                this.log.Debug(string.Format("Waited {0} ms for application pool state {1}.", i * this.DefaultWaitTimeMs.TotalMilliseconds, state));
            }
        }

        /// <summary>
        /// Same polling and logging as WaitUntilPoolState, applied to the site.
        /// </summary>
        private void WaitUntilSiteState(Site site, ObjectState state, int maxRetries)
        {
            int i;
            for (i = 0; site.State != state && i < maxRetries; i++)
            {
                Thread.Sleep(this.DefaultWaitTimeMs);
            }

            if (i > 0)
            {
                this.log.Debug(string.Format("Waited {0} ms for Website state {1}.", i * this.DefaultWaitTimeMs.TotalMilliseconds, state));
            }
        }
    }
}
