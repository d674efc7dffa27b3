using System;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Stores details about a proxy to be used for HTTP traffic.
    /// </summary>
    public class HttpProxyDetails : ICloneable
    {
        private string usernameWithDomain;
        
        /// <summary>
        /// Gets or sets a value indicating whether to use a proxy.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the system proxy shall be used; otherwise, <c>false</c>.
        /// </value>
        public bool UseProxy { get; set; }

        /// <summary>
        /// The full address of the proxy server: hostname + port, if any.
        /// </summary>
        public string Address
        {
            // An empty hostname yields an empty address even when a port is set, so a port alone
            // never forms an address.
            get
            { 
                if (string.IsNullOrEmpty(Hostname)) return string.Empty;
                // A port of 0 means no port was given, so the address is the bare hostname; for
                // example "proxy" and 8080 give "proxy:8080".
                return Port != 0 ? string.Format("{0}:{1}", Hostname, Port) : Hostname; 
            }
            set
            {
                // Setting the address overwrites both Hostname and Port.
                ParseHostnameAndPort(value);
            }
        }

        /// <summary>
        /// The hostname of the proxy server.
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        /// The port of the proxy server.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets the domain part of the username used for proxy authentication.
        /// </summary>
        /// <value>
        /// If the user is specified as username@domain.com or domain.com \ username the domain part in extracted. 
        /// In all other cases the value is empty. Null is never returned.
        /// </value>
        public string Domain { get; private set; }

        /// <summary>
        /// The user name used for proxy authentication.
        /// </summary>
        public string Username { get; private set; }
        
        /// <summary>
        /// The domain and username used for proxy authentication.
        /// </summary>
        public string UsernameWithDomain
        {
            get
            {
                return usernameWithDomain;
            }
            
            set
            {
                usernameWithDomain = value;
                // Username and Domain are derived here, so this setter is the only way to change
                // them.
                ParseUsername();
            }
        }

        /// <summary>
        /// The password used for proxy authentication.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Whether to use the <see cref="Username"/> and <see cref="Password"/> to authenticate at the proxy.
        /// </summary>
        public bool UseAuthentication
        {
            get { return !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password); }
        }

        /// <summary>
        /// Clears all the values. Meant to be used when the <see cref="UseProxy"/> option has been switched off.
        /// </summary>
        public void Clear()
        {
            UseProxy = false;
            Hostname = string.Empty;
            Port = 0;
            UsernameWithDomain = string.Empty;
            Password = string.Empty;
        }

        private void ParseUsername()
        {
            if (string.IsNullOrEmpty(usernameWithDomain))
            {
                Username = string.Empty;
                Domain = string.Empty;
                return;
            }

            int i = usernameWithDomain.IndexOf('\\');
            if (i > -1)
            {
                Domain = usernameWithDomain.Substring(0, i);
                Username = usernameWithDomain.Substring(i + 1);
                return;
            }

            i = usernameWithDomain.IndexOf('@');
            if (i > -1)
            {
                Username = usernameWithDomain.Substring(0, i);
                Domain = usernameWithDomain.Substring(i + 1);
                return;
            }
            
            // username might come in "domainless" format like "username", but this does not mean
            // that the username does not qualify by domain. So, assume the domain is the local machine
            Domain = Environment.MachineName;
            // A name with no separator still gets the local machine name as its domain.
            Username = usernameWithDomain;
        }

        private void ParseHostnameAndPort(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                Hostname = string.Empty;
                Port = 0;
                return;
            }

            // Only the text after the last colon is tried as a port, so "host:8080" gives "host"
            // and 8080, while "host:abc" keeps the whole string as the hostname.
            var split = address.Split(':');
            var port = split[split.Length - 1];
            int outPort = 0;
            
            if (split.Length > 1 && int.TryParse(port, out outPort))
            {
                Hostname = address.Substring(0, address.Length - port.Length - 1);
                Port = outPort;
                return;
            }

            Hostname = address;
            Port = 0;
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>
        /// true if the objects are equal.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var other = obj as HttpProxyDetails;
            // The cast to object keeps the overloaded == operator from being called again here.
            if ((object) other == null) return false;

            return Equals(other);
        }

        /// <summary>
        /// Determines whether the specified HttpProxyDetails is equal to the current HttpProxyDetails.
        /// </summary>
        /// <param name="details">The HttpProxyDetails to compare with the current HttpProxyDetails.</param>
        /// <returns>
        /// true if the objects are equal.
        /// </returns>
        public bool Equals(HttpProxyDetails details)
        {
            if ((object)details == null) return false;
            // Addresses are compared in their combined form, so Hostname and Port are never
            // compared separately.
            return UseProxy == details.UseProxy && Address == details.Address && Username == details.Username && Domain == details.Domain && Password == details.Password;
        }

        public override int GetHashCode()
        {
            // Address is never null, but the parsed name fields can be null before
            // UsernameWithDomain has been set, hence the empty-string fallbacks.
            return UseProxy.GetHashCode() ^ Address.GetHashCode() ^ (Username ?? string.Empty).GetHashCode() ^ (Domain ?? string.Empty).GetHashCode() ^ (Password ?? string.Empty).GetHashCode();
        }

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        public object Clone()
        {
            // The copy goes through the property setters, so Username and Domain are parsed again
            // from UsernameWithDomain rather than copied.
            return new HttpProxyDetails
            {
                UseProxy = this.UseProxy,
                Hostname = this.Hostname,
                Port = this.Port,
                UsernameWithDomain = this.UsernameWithDomain,
                Password = this.Password
            };
        }

        public static bool operator ==(HttpProxyDetails a, HttpProxyDetails b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.Equals(b);
        }

        public static bool operator !=(HttpProxyDetails a, HttpProxyDetails b)
        {
            // Defined through == so that both operators always give opposite results.
            return !(a == b);
        }
    }
}
