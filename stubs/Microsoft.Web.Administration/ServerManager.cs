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

    public class Configuration
    {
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

    public class ConfigurationSection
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
    }

    public class ConfigurationAttribute
    {
        public object Value { get; set; }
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
