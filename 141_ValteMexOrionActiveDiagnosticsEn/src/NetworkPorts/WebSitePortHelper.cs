using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Microsoft.Web.Administration;

namespace ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts
{
	public class WebSitePortHelper
    {
        public static int GetIisVersion()
        {
	        using (var iisRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\InetStp", false))
	        {
		        // Returns -1 when the InetStp key or its MajorVersion value is absent, and
		        // GetWebSitesList then takes the metabase path.
		        if (iisRegKey != null) return (int)iisRegKey.GetValue("MajorVersion", -1);
	        }
	        return -1;
        }

        private static ServerState MapServerStateFromIIS7(ObjectState state)
        {
	        switch(state)
	        {
		        case ObjectState.Started:
			        return ServerState.Started;
		        case ObjectState.Stopped:
			        return ServerState.Stopped;
		        case ObjectState.Starting:
			        return ServerState.Starting;
		        case ObjectState.Stopping:
			        return ServerState.Stopping;
	        }
	        return ServerState.Unknown;
        }

        public static List<Website> GetWebSitesList(int IISVesion)
        {
            List<Website> websiteList = new List<Website>();

            if (IISVesion > 6)
            {
	            ServerManager iisManager = new ServerManager();
	            var sites = iisManager.Sites;

                foreach (var s in sites)
                {
	                // PhysicalPath comes from the first virtual directory of the root application
	                // "/".
	                var w = new Website
	                {
		                Name = s.Name,
		                Identity = s.Id,
		                Status = MapServerStateFromIIS7(s.State),
		                PhysicalPath = s.Applications["/"].VirtualDirectories[0].PhysicalPath
	                };
					// Parse the binding collection
					foreach (var binding in s.Bindings)
					{
						var protocol = binding.Protocol.ToLower();
						// Only http and https bindings set Port and Address, and a later binding
						// overwrites an earlier one. A site with no web binding keeps Port 0 and
						// Address null.
						if(protocol.Equals("http", StringComparison.OrdinalIgnoreCase) 
							|| protocol.Equals("https", StringComparison.OrdinalIgnoreCase))
						{
							w.Port = binding.EndPoint.Port;
							w.Address = binding.EndPoint.Address.ToString();
						}
					}
					websiteList.Add(w);
                }
            }
            else
            {
				var sites = GetIIS6Sites("IIS://localhost/W3SVC");
                
				foreach (var iis6Site in sites)
                {
	                var w = new Website
		                {
			                Name = iis6Site.Name,
			                Identity = iis6Site.Identity,
			                Status = iis6Site.Status,
			                PhysicalPath = iis6Site.PhysicalPath
		                };

					websiteList.Add(w);
                }
            }

            return websiteList;
        }

        /// <summary>
        /// Yields lazily one Website per child whose schema class is IIsWebServer. The child's name
        /// is its numeric site id, ServerComment gives the display name, and the raw ServerState
        /// value is cast straight to ServerState.
        /// </summary>
        private static IEnumerable<Website> GetIIS6Sites(string Path)
        {
            var root = new DirectoryEntry(Path);

            foreach (DirectoryEntry isWebServer in root.Children)
            {
                if (isWebServer.SchemaClassName == "IIsWebServer")
                {
	                yield return new Website(Convert.ToInt32(isWebServer.Name), isWebServer.Properties["ServerComment"].Value.ToString(), GetPath(isWebServer),
						(ServerState)isWebServer.Properties["ServerState"].Value);
                }
            }
        }

        private static string GetPath(DirectoryEntry isWebServer)
        {
            // Takes the Path of the first IIsWebVirtualDir child, or returns null if there is
            // none.
            foreach (DirectoryEntry site in isWebServer.Children)
            {
                if (site.SchemaClassName == "IIsWebVirtualDir")
                {
                    return site.Properties["Path"].Value.ToString();
                }
            }

            return null;
        }
        
		public static string DuplicationCheck(int iisVer, Website s, List<Website> list)
        {
	        if (iisVer > 6)
	        {
		        foreach (var site in list)
		        {
			        // Check the website if it is different than the checked one
			        if (!site.Name.Equals(s.Name) || !string.Equals(site.Address, s.Address))
			        {
				        // Test port, if the address and the port is the same and it´s actived.
				        if (site.Address != null && site.Address.Equals(s.Address) && site.Port == s.Port)
				        {
					        if (site.Status == ServerState.Started || site.Status == ServerState.Starting)
						        return site.Name;
				        }
			        }
		        }
	        }
	        else
	        {
				string ipAddress;
				int port;
				
				List<Website> websiteList = new List<Website>();

				// Each node is disposed after use. A node whose first ServerBindings entry cannot
				// be read or parsed is skipped.
				using (DirectoryEntry w3svcSiteNodes = new DirectoryEntry("IIS://localhost/W3SVC"))
				{
					foreach (DirectoryEntry w3svcSiteNode in w3svcSiteNodes.Children)
					{
						try
						{
							using (w3svcSiteNode)
							{
								//It is possible to access IIS 5.X site root,
								//by ID, so ADSI treats its name as a number.
								int w3svcSiteNumber;
								if (int.TryParse(w3svcSiteNode.Name, out w3svcSiteNumber) &&
								    ParseBindingString(((object[]) w3svcSiteNode.InvokeGet("ServerBindings"))[0].ToString(), out ipAddress, out port))
								{
									var w = new Website
										{
											Name = w3svcSiteNode.InvokeGet("ServerComment").ToString(),
											Address = ipAddress,
											Port = port
										};
									websiteList.Add(w);
									// The checked site takes its address and port from the node
									// with the same name, and the caller sees this change because
									// s is changed in place.
									if (w.Name.Equals(s.Name))
									{
										s.Address = w.Address;
										s.Port = w.Port;
									}
								}
							}
						}
						catch
						{
							//In case of error when accessing child tree node, the node can be just skipped.
						}
					}
				}
				// Here sites are compared by name only. If s is not found, s.Address stays null
				// and no site matches.
				foreach (var site in websiteList)
				{
					// Check the website if it is different than the checked one
					if (!site.Name.Equals(s.Name))
					{
						// Unlike the IIS 7+ path, this branch does not check the site's status.
						if (s.Address != null && s.Address.Equals(site.Address))
						{
							if (s.Port.Equals(site.Port))
							{
								return site.Name;
							}
						}
					}
				}
	        }
            return null;
        }

		private static bool ParseBindingString(string bindingString,
										   out string ipAddress, out int port)
		{
			if (Regex.IsMatch(bindingString, @"(((\d{1,3})\.){3}\d{1,3})?:([0-9]{1,5}):"))
			{
				ipAddress = bindingString.Substring(0, bindingString.IndexOf(':'));
				int firstColonIndex = bindingString.IndexOf(':');
				int lastColonIndex = bindingString.LastIndexOf(':');
				port = Convert.ToInt32(bindingString.Substring(firstColonIndex + 1,
															   lastColonIndex - firstColonIndex - 1));
				return true;
			}
			ipAddress = String.Empty;
			port = 0;
			return false;
		}
    }

	/// <summary>
	/// Holds one IIS site. The parameterless constructor is used with object initializers, and the
	/// other one is used by the metabase reader.
	/// </summary>
	public class Website
	{
		public Website(long identity, string name, string physicalPath, ServerState status)
		{
			Identity = identity;
			Name = name;
			PhysicalPath = physicalPath;
			Status = status;
		}

		public Website()
		{
			
		}

		public long Identity { get; set; }
		public string Name { get; set; }
		public string PhysicalPath { get; set; }
		public ServerState Status { get; set; }
		public int Port { get; set; }
		public string Address { get; set; }
	}
}
