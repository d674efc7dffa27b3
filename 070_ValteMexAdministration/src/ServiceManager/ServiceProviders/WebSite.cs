namespace ValteMex.Administration.ServiceManager.ServiceProviders
{
    using System.Collections.Generic;
    using Microsoft.Web.Administration;
    using ValteMex.Administration.Common.Host;

    /// <summary>
    /// The Orion website in IIS with its application pool and the ports it listens on.
    /// </summary>
    internal class WebSite
    {
        public WebSite(Site site, ApplicationPool applicationPool, IReadOnlyList<WebPortBinding> webPortBindings)
        {
            Site = site;
            ApplicationPool = applicationPool;
            WebPortBindings = webPortBindings;
        }

        public Site Site { get; }

        public ApplicationPool ApplicationPool { get; }

        public IReadOnlyList<WebPortBinding> WebPortBindings { get; }
    }
}
