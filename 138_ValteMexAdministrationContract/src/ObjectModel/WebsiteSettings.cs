/*
 * Groups a website's name, bindings, per-mode authentication states and SSL flags for
 * data-contract transfer; none of the members is required.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [DataContract]
    public class WebsiteSettings
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public IEnumerable<WebsiteBinding> Bindings { get; set; }

        [DataMember]
        public WebsiteAuthenticationModeState AnonymousAuthenticationState { get; set; }

        [DataMember]
        public WebsiteAuthenticationModeState FormsAuthenticationState { get; set; }

        [DataMember]
        public WebsiteAuthenticationModeState WindowsAuthenticationState { get; set; }

        /// <summary>
        /// Nullable, so unset flags stay distinct from an explicit 0.
        /// </summary>
        [DataMember]
        public int? SslFlags { get; set; }
    }
}
