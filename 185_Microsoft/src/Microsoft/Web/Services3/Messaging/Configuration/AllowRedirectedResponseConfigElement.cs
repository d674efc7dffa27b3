using System.Configuration;

namespace Microsoft.Web.Services3.Messaging.Configuration
{
    /// <summary>
    /// Represents the allowRedirectedResponse configuration element.
    /// </summary>
    public class AllowRedirectedResponseConfigElement : ConfigurationElement
    {
        /// <summary>
        /// XML attribute name for <see cref="Enabled" />.
        /// </summary>
        private ConfigurationProperty _enabled =
            new ConfigurationProperty("enabled", typeof(bool), false, ConfigurationPropertyOptions.IsRequired);

        /// <summary>
        /// Contains the set of <see cref="ConfigurationProperty" /> items
        /// used by the <see cref="AllowRedirectedResponseConfigElement" />.
        /// </summary>
        private ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection();

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public AllowRedirectedResponseConfigElement()
        {
            // Properties is only this collection, so a property must be added here before the base
            // indexer can read it.
            _properties.Add(_enabled);
        }

        /// <summary>
        /// Gets the configuration properties.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Accessor to indicate whether the HTTP 302 redirected response message(s) are allowed.
        /// </summary>
        internal bool Enabled
        {
            // The attribute is required, so an element present without enabled fails to load; the
            // default false applies when the element is absent.
            get { return (bool) base[_enabled]; }
        }
    }
}
