/*
 * Carries a service's name with its module and component IDs, plus free-form string properties.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Configuration
{
    public class ServiceConfiguration
    {
        public ServiceConfiguration(string serviceName, int moduleID, int componentID)
        {
            this.ServiceName = serviceName;
            this.ModuleID = moduleID;
            this.ComponentID = componentID;
            // Keys compare case-insensitively, so "Port" and "port" refer to the same entry.
            this.Properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public string ServiceName { get; private set; }
        public int ModuleID { get; private set; }
        public int ComponentID { get; private set; }
        public Dictionary<string, string> Properties { get; private set; }
    }
}
