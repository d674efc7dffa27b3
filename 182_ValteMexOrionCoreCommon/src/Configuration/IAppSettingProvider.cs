/*
 * Defines the contract for settings sources and two result types that pair a found value or WCF
 * binding with the file it came from.
 */
using System.Collections.Generic;
using System.ServiceModel.Configuration;
using ValteMex.Internationalization.Annotations;

namespace ValteMex.Orion.Core.Common.Configuration
{
    /// <summary>
    /// A source of application settings and WCF bindings (a .config file, the override file, or
    /// a chain of them); a missing setting gives null.
    /// </summary>
    public interface IAppSettingProvider
    {
        string GetSetting(string name);
        /// <summary>
        /// Null when absent; otherwise the value together with its source file path.
        /// </summary>
        AppSettingAndLocation GetSettingAndLocation(string name);
        /// <summary>
        /// Path of the file a user should edit for this source; may be null.
        /// </summary>
        string GetRecommendedUserModificationPath();
        /// <summary>
        /// All bindings of one type, such as basicHttpBinding; empty when there are none.
        /// </summary>
        IEnumerable<AppBindingAndLocation> GetBindings(string typeName);
    }

    public class AppSettingAndLocation
    {
        private readonly string _value;
        private readonly string _location;

        public AppSettingAndLocation(string value, string location)
        {
            this._value = value;
            this._location = location;
        }

        /// <summary>
        /// Holds because both providers build this only after checking that the value is non-null.
        /// </summary>
        [NotNull]
        public string Value
        {
            get { return _value; }
        }

        public string Location
        {
            get { return _location; }
        }
    }

    public class AppBindingAndLocation
    {
        readonly IBindingConfigurationElement _element;
        readonly string _location;

        public AppBindingAndLocation(IBindingConfigurationElement element, string location)
        {
            _element = element;
            _location = location;
        }

        [NotNull]
        public IBindingConfigurationElement Binding
        {
            get { return _element; }
        }

        public string Location
        {
            get { return _location; }
        }
    }
}
