/*
 * Holds HTTP proxy settings and splits combined text into parts: setting Address parses it into
 * Hostname and Port, and setting UsernameWithDomain parses it into Username and Domain, whose
 * private setters let them change only through that path. Equality, hashing and the operators
 * compare the recombined Address with the parsed user name, domain, password and proxy flag. Two
 * instances built from different raw text therefore compare equal when the parsed parts match.
 * Clone copies the raw properties, so the copy parses them again.
 */
using System;

#pragma warning disable 1591
namespace ValteMex.Licensing.Framework
{
    public class HttpProxyDetails : ICloneable
    {
        private string usernameWithDomain;
        
        public bool UseProxy { get; set; }

        public string Address
        {
            get
            {
                if (string.IsNullOrEmpty(Hostname))
                {
                    return string.Empty;
                }

                // Port 0 means no port: Hostname "proxy" with Port 8080 gives "proxy:8080", while
                // Port 0 gives just "proxy".
                return Port != 0 ? string.Format("{0}:{1}", Hostname, Port) : Hostname;
            }
            set { ParseHostnameAndPort(value); }
        }

        public string Hostname { get; set; }
        public int Port { get; set; }
        public string Domain { get; private set; }
        public string Username { get; private set; }
        public string UsernameWithDomain
        {
            get { return usernameWithDomain; }
            set 
            {
                usernameWithDomain = value;
                ParseUsername();
            }
        }
        public string Password { get; set; }

        /// <summary>
        /// Only the parsed user name and the password decide this; the domain plays no part.
        /// </summary>
        public bool UseAuthentication
        {
            get
            {
                return !string.IsNullOrEmpty(Username)
                       && !string.IsNullOrEmpty(Password);
            }
        }

        public void Clear()
        {
            UseProxy = false;
            Hostname = string.Empty;
            Port = 0;
            // Going through the property instead of the field also resets Username and Domain via
            // ParseUsername.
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

            int index;
			// Try finding the domain delimeter '\'.
            if ((index = usernameWithDomain.IndexOf('\\')) > -1)
            {
                Domain = usernameWithDomain.Substring(0, index);
                Username = usernameWithDomain.Substring(index + 1);
                
                return;
            }

			// Try finding the domain delimeter '@'.
            if ((index = usernameWithDomain.IndexOf('@')) > -1)
            {
                Username = usernameWithDomain.Substring(0, index);
                Domain = usernameWithDomain.Substring(index + 1);

                return;
            }

			// Assume the username for the local system.
			Domain = System.Environment.MachineName;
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

            // Only the last colon-separated piece is tried as a port, so "host:8080" gives "host"
            // and 8080, while "host:abc" or a bare "host" keeps the whole text as Hostname with
            // Port 0. The hostname is cut off before the final colon, so any earlier colons stay
            // in it.
            var strings = address.Split(new[] { ':' });
            string portString = strings[strings.Length - 1];

            int port = 0;
            if (strings.Length > 1 && int.TryParse(portString, out port))
            {
                Hostname = address.Substring(0, address.Length - portString.Length - 1);
                Port = port;
            }
            else
            {
                Hostname = address;
                Port = 0;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var httpProxyDetails = obj as HttpProxyDetails;
            if ((object)httpProxyDetails == null)
            {
                return false;
            }

            return Equals(httpProxyDetails);
        }

        public bool Equals(HttpProxyDetails details)
        {
            if ((object)details == null)
            {
                return false;
            }

            return UseProxy == details.UseProxy
                   && Address == details.Address
                   && Username == details.Username
                   && Domain == details.Domain
                   && Password == details.Password;
        }

        /// <summary>
        /// Null parsed parts hash as empty strings, and Address is never null, so this never throws
        /// on a cleared or fresh instance.
        /// </summary>
        public override int GetHashCode()
        {
            return UseProxy.GetHashCode()
                ^ Address.GetHashCode()
                ^ (Username ?? string.Empty).GetHashCode()
                ^ (Domain ?? string.Empty).GetHashCode()
                ^ (Password ?? string.Empty).GetHashCode();
        }

        public object Clone()
        {
            // The raw UsernameWithDomain is copied, not Username and Domain, so the clone parses
            // it again; a name without a delimiter takes the current machine name as its domain.
            return new HttpProxyDetails
            {
                UseProxy = this.UseProxy,
                Hostname = this.Hostname,
                # pragma warning disable 1591
                Port = this.Port,
                UsernameWithDomain = this.UsernameWithDomain,
                Password = this.Password
            };
        }
        #pragma warning restore 1591
        /// <summary>
        /// The reference check covers both-null and same-instance cases; the casts to object keep
        /// the null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(HttpProxyDetails a, HttpProxyDetails b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(HttpProxyDetails a, HttpProxyDetails b)
        {
            return !(a == b);
        }
    }
}
