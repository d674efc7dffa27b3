using System;
using System.Xml;

namespace ValteMex.JobEngine
{

    /// <summary>
    /// Helps to instantiate job enginge spec for DistributionPolicy
    /// </summary>
    public sealed class DistributionPolicySpecBuilder
    {
        /// <summary>
        /// Initializes the builder.
        /// </summary>
        /// <param name="id">The policy id.</param>
        /// <param name="jobNamespace">The job namespace.</param>
        public DistributionPolicySpecBuilder(string id, string jobNamespace)
        {
            // Both id and namespace must be non-empty because they become required attributes on
            // the root element.
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }
            if (id.Length == 0)
            {
                throw new ArgumentException("id");
            }
            if (jobNamespace == null)
            {
                throw new ArgumentNullException("jobNamespace");
            }
            if (jobNamespace.Length == 0)
            {
                throw new ArgumentException("jobNamespace");
            }

            // Every rule element is created from this one document so it can be appended under the
            // root without importing.
            this.root = this.document.CreateElement("distributionPolicy");
            this.document.AppendChild(root);
            this.root.SetAttribute("jobNamespace", jobNamespace);
            this.root.SetAttribute("id", id);
        }

        /// <summary>
        /// Adds rule that routes job to one of preconfigured engine pool based on target node.
        /// </summary>
        /// <param name="targetEnginePoolName">Engine pool.</param>
        /// <param name="addresses">Array of target node addresses.</param>
        public void AddStaticRoutingRule(string targetEnginePoolName, HostAddress[] addresses)
        {
            if (targetEnginePoolName == null)
            {
                throw new ArgumentNullException("targetEnginePoolName");
            }
            if (targetEnginePoolName.Length == 0)
            {
                throw new ArgumentException("engine pool name is empty", "targetEnginePoolName");
            }
            if (addresses == null)
            {
                throw new ArgumentNullException("addresses");
            }
            // An empty address list is rejected because a static rule with no addresses could
            // never match a job.
            if (addresses.Length == 0)
            {
                throw new ArgumentException("array of address is empty", "addresses");
            }
            
            XmlElement staticAssignment = this.document.CreateElement("staticAssignment");
            // Rules are appended in call order, so the order of Add calls is the order of rules in
            // the spec.
            this.root.AppendChild(staticAssignment);
            staticAssignment.SetAttribute("targetEnginePool", targetEnginePoolName);

            foreach (HostAddress addr in addresses)
            {
                string type;
                // Each address type maps to a fixed element name; AddressType.None and unknown
                // values throw, possibly after earlier addresses were already added.
                switch (addr.AddressType)
                {
                    case AddressType.DnsHostName:
                        type = "dnsHost";
                        break;
                    case AddressType.DnsFullyQualified:
                        type = "dnsFqdn";
                        break;
                    case AddressType.NetBiosComputerName:
                        type = "netbios";
                        break;
                    case AddressType.IPV4:
                        type = "ipv4";
                        break;
                    case AddressType.IPV6:
                        type = "ipv6";
                        break;
                    default:
                        throw new ArgumentException("Invalid address type");
                }
                XmlElement el = this.document.CreateElement(type);
                staticAssignment.AppendChild(el);
                // The address text is stored as-is; no format check is made against the chosen
                // type.
                el.AppendChild(this.document.CreateTextNode(addr.Address));
            }
        }

        /// <summary>
        /// Adds the default rule: job that don't mach any other rules, will be routed to the <paramref name="targetEnginePoolName"/>
        /// </summary>
        /// <param name="targetEnginePoolName">Engine pool.</param>
        public void AddDefaultRule(string targetEnginePoolName)
        {
            if (targetEnginePoolName == null)
            {
                throw new ArgumentNullException("targetEnginePoolName");
            }
            if (targetEnginePoolName.Length == 0)
            {
                throw new ArgumentException("engine pool name is empty", "targetEnginePoolName");
            }
            XmlElement defaultElement = this.document.CreateElement("default");
            this.root.AppendChild(defaultElement);
            defaultElement.SetAttribute("targetEnginePool", targetEnginePoolName);
        }

        /// <summary>
        /// Adds the legacy rule: jobs that should be handled by legacy job engine, will be routed to the legacy job engine.
        /// </summary>
        public void AddLegacyEngineRule()
        {
            // Takes no pool name; the element alone marks routing to the legacy engine.
            XmlElement defaultElement = this.document.CreateElement("legacyJobEngine");
            this.root.AppendChild(defaultElement);
        }

        /// <summary>
        /// Gets the XML element representing job engine spec.
        /// </summary>
        /// <value>Root element.</value>
        public XmlElement RootElement
        {
            get
            {
                // The live element is returned, so later Add calls still change what a caller
                // holds.
                return this.root;
            }
        }

        private XmlElement root;
        private XmlDocument document = new XmlDocument();
    }
}
