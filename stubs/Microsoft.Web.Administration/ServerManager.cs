// Stands in for Microsoft.Web.Administration (the IIS configuration API). IIS is not on this
// machine: the server manager reports no sites and no application pools.
using System;
using System.Collections.Generic;
using System.Net;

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

        private readonly Configuration applicationHostConfiguration = new Configuration();

        /// <summary>
        /// The web.config of the named site; a site that the server does not hold has none.
        /// </summary>
        public Configuration GetWebConfiguration(string siteName)
        {
            var site = Sites.Find(s => s.Name == siteName);
            if (site == null)
            {
                throw new ArgumentException("The site '" + siteName + "' does not exist.");
            }

            return site.GetWebConfiguration();
        }

        /// <summary>
        /// The server's applicationHost.config, kept in memory.
        /// </summary>
        public Configuration GetApplicationHostConfiguration()
        {
            return applicationHostConfiguration;
        }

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
        /// <summary>
        /// Null when no pool has the name.
        /// </summary>
        public ApplicationPool this[string name] => Find(p => p.Name == name);
    }

    public class Site
    {
        public string Name { get; set; }

        public long Id { get; set; }

        public SiteLogFile LogFile { get; } = new SiteLogFile();

        public ObjectState State { get; private set; } = ObjectState.Stopped;

        public ApplicationCollection Applications { get; } = new ApplicationCollection();

        public List<Binding> Bindings { get; } = new List<Binding>();

        private readonly Configuration webConfiguration = new Configuration();

        public ObjectState Start()
        {
            return State = ObjectState.Started;
        }

        public ObjectState Stop()
        {
            return State = ObjectState.Stopped;
        }

        /// <summary>
        /// The site's web.config settings, kept in memory.
        /// </summary>
        public Configuration GetWebConfiguration()
        {
            return webConfiguration;
        }
    }

    public class SiteLogFile
    {
        public string Directory { get; set; }
    }

    public class Configuration
    {
        public SectionGroup RootSectionGroup { get; } = new SectionGroup();

        private readonly Dictionary<string, ConfigurationSection> sections = new Dictionary<string, ConfigurationSection>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The section at the path, created empty on first use.
        /// </summary>
        public ConfigurationSection GetSection(string sectionPath)
        {
            if (!sections.TryGetValue(sectionPath, out var section))
            {
                sections[sectionPath] = section = new ConfigurationSection();
            }

            return section;
        }
    }

    /// <summary>
    /// Section declarations of a configuration file: groups of groups and sections.
    /// </summary>
    public class SectionGroup
    {
        public string Name { get; set; }

        public List<SectionGroup> SectionGroups { get; } = new List<SectionGroup>();

        public List<SectionDefinition> Sections { get; } = new List<SectionDefinition>();
    }

    public class SectionDefinition
    {
        public string Name { get; set; }

        public string OverrideModeDefault { get; set; }
    }

    public class ConfigurationSection : ConfigurationElement
    {
    }

    public class ConfigurationElement
    {
        private readonly Dictionary<string, ConfigurationAttribute> attributes = new Dictionary<string, ConfigurationAttribute>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Null when the attribute is not set.
        /// </summary>
        public ConfigurationAttribute GetAttribute(string attributeName)
        {
            attributes.TryGetValue(attributeName, out var attribute);
            return attribute;
        }

        public void SetAttributeValue(string attributeName, object value)
        {
            attributes[attributeName] = new ConfigurationAttribute { Value = value };
        }

        /// <summary>
        /// Null when the attribute is not set.
        /// </summary>
        public object GetAttributeValue(string attributeName)
        {
            return GetAttribute(attributeName)?.Value;
        }

        /// <summary>
        /// The element's child elements, such as the entries of a list section.
        /// </summary>
        public ConfigurationElementCollection GetCollection()
        {
            return collection;
        }

        private readonly ConfigurationElementCollection collection = new ConfigurationElementCollection();
    }

    public class ConfigurationElementCollection : List<ConfigurationElement>
    {
    }

    public class ConfigurationAttribute
    {
        public object Value { get; set; }
    }

    public class ApplicationPool
    {
        public string Name { get; set; }

        public bool AutoStart { get; set; }

        public ApplicationPoolProcessModel ProcessModel { get; } = new ApplicationPoolProcessModel();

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

    public enum ProcessModelIdentityType
    {
        LocalSystem,
        LocalService,
        NetworkService,
        SpecificUser,
        ApplicationPoolIdentity
    }

    /// <summary>
    /// The worker processes of a pool: how many, and the account they run as.
    /// </summary>
    public class ApplicationPoolProcessModel
    {
        public long MaxProcesses { get; set; }

        public ProcessModelIdentityType IdentityType { get; set; }

        public string UserName { get; set; }
    }

    public class ApplicationCollection : List<Application>
    {
        /// <summary>
        /// Null when no application has the path.
        /// </summary>
        public Application this[string path] => Find(a => a.Path == path);
    }

    public class Application
    {
        /// <summary>
        /// The application's virtual path, "/" for the site's root.
        /// </summary>
        public string Path { get; set; }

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

        public string CertificateStoreName { get; set; }

        /// <summary>
        /// "address:port:host", as IIS writes it, e.g. "*:80:".
        /// </summary>
        public string BindingInformation { get; set; }

        /// <summary>
        /// HTTP and HTTPS bindings carry an address, a port and a host name.
        /// </summary>
        public bool IsIPPortHostBinding =>
            string.Equals(Protocol, "http", StringComparison.OrdinalIgnoreCase) || string.Equals(Protocol, "https", StringComparison.OrdinalIgnoreCase);

        public IPEndPoint EndPoint
        {
            get
            {
                var parts = (BindingInformation ?? string.Empty).Split(':');
                var address = parts[0] == "*" || parts[0].Length == 0 ? IPAddress.Any : IPAddress.Parse(parts[0]);
                return new IPEndPoint(address, parts.Length > 1 ? int.Parse(parts[1]) : 0);
            }
        }

        public string Host
        {
            get
            {
                var parts = (BindingInformation ?? string.Empty).Split(':');
                return parts.Length > 2 ? parts[2] : string.Empty;
            }
        }
    }
}
