/*
 * Serializable binding of protocol, port and hostname, all set once in the constructor and private
 * to change afterwards. It adds Hostname beyond what IWebPortBinding exposes.
 */
using System;

namespace ValteMex.Administration.Common.Host
{
    [Serializable]
    public class WebPortBinding : IWebPortBinding
    {
        public int Port { get; private set; }
        public string Hostname { get; private set; }
        public string Protocol { get; private set; }

        public WebPortBinding(string protocol, int port, string hostname)
        {
            Protocol = protocol;
            Port = port;
            Hostname = hostname;
        }
    }
}
