/*
 * Configuration element that attaches the directory behavior to a service from a config file. Its
 * three properties are stored in the configuration base indexer under serviceId, instanceVersion
 * and integrationType, and type converters parse the version and type name text. CreateBehavior
 * builds a ServiceDirectoryAttribute from these values, and BehaviorType reports that type.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.ServiceModel.Configuration;
using ValteMex.Logging;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    public class ServiceDirectoryBehaviorElement : BehaviorExtensionElement
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// IsRequired makes the configuration system reject an element with no serviceId attribute,
        /// but an empty value still passes.
        /// </summary>
        [ConfigurationProperty("serviceId", IsRequired = true)]
        public string ServiceId
        {
            get => (string)base["serviceId"];
            set => base["serviceId"] = value;
        }

        [ConfigurationProperty("instanceVersion")]
        [TypeConverter(typeof(VersionConverter))]
        public Version InstanceVersion
        {
            get => (Version)base["instanceVersion"];
            set => base["instanceVersion"] = value;
        }

        [ConfigurationProperty("integrationType")]
        [TypeConverter(typeof(TypeNameConverter))]
        public Type IntegrationType
        {
            get => (Type)base["integrationType"];
            set => base["integrationType"] = value;
        }

        public override void CopyFrom(ServiceModelExtensionElement from)
        {
            base.CopyFrom(from);

            // The cast throws InvalidCastException when the source is a different element type.
            var element = (ServiceDirectoryBehaviorElement)from;

            ServiceId = element.ServiceId;
            InstanceVersion = element.InstanceVersion;
            IntegrationType = element.IntegrationType;
        }

        public override Type BehaviorType => typeof(ServiceDirectoryAttribute);

        protected override object CreateBehavior()
        {
            Log.Info($"Creating behavior...");

            // An empty serviceId gets this far and makes the attribute constructor throw; missing
            // optional values reach it as null.
            return new ServiceDirectoryAttribute(ServiceId)
            {
                ServiceInstanceVersion = InstanceVersion,
                IntegrationType = IntegrationType
            };
        }
    }
}
