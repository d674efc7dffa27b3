// Stands in for Microsoft.Web.Administration (the IIS configuration API). IIS is not on this
// machine: the server manager reports no sites and no application pools.
using System;
using System.Collections.Generic;

namespace Microsoft.Web.Administration
{
    public enum ObjectState
    {
        Starting = 0,
        Started = 1,
        Stopping = 2,
        Stopped = 3,
        Unknown = 4
    }

    public class ServerManager : IDisposable
    {
        public SiteCollection Sites { get; } = new SiteCollection();

        public ApplicationPoolCollection ApplicationPools { get; } = new ApplicationPoolCollection();

        public void CommitChanges()
        {
        }

        public void Dispose()
        {
        }
    }

    public class SiteCollection : List<Site>
    {
    }

    public class ApplicationPoolCollection : List<ApplicationPool>
    {
    }

    public class Site
    {
        public string Name { get; set; }

        public ObjectState State { get; private set; } = ObjectState.Stopped;

        public List<Application> Applications { get; } = new List<Application>();

        public List<Binding> Bindings { get; } = new List<Binding>();

        public ObjectState Start()
        {
            return State = ObjectState.Started;
        }

        public ObjectState Stop()
        {
            return State = ObjectState.Stopped;
        }
    }

    public class ApplicationPool
    {
        public string Name { get; set; }

        public bool AutoStart { get; set; }

        public ObjectState State { get; private set; } = ObjectState.Stopped;

        public ObjectState Start()
        {
            return State = ObjectState.Started;
        }

        public ObjectState Stop()
        {
            return State = ObjectState.Stopped;
        }
    }

    public class Application
    {
        public string ApplicationPoolName { get; set; }

        public List<VirtualDirectory> VirtualDirectories { get; } = new List<VirtualDirectory>();
    }

    public class VirtualDirectory
    {
        public string PhysicalPath { get; set; }
    }

    public class Binding
    {
        public string Protocol { get; set; }

        public byte[] CertificateHash { get; set; }
    }
}
