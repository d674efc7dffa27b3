/*
 * Looks up an interface's name by ID through a SWIS query and returns it HTML-encoded. The public
 * constructor takes the connection creator from the shared pool; the internal one accepts any
 * creator, and both reject a null dependency.
 */
using System;
using System.Data;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Netflow.Common
{
    public class InterfaceHelper : IInterfaceHelper
    {
        private readonly ISwisConnectionProxyCreator swisProxyCreator;
        private readonly IWebSecurityHelper webSecurityHelper;

        public InterfaceHelper(IWebSecurityHelper webSecurityHelper)
            : this(SwisConnectionProxyPool.GetCreator(), webSecurityHelper)
        { }

        // Only for unit testing
        internal InterfaceHelper(ISwisConnectionProxyCreator swisProxyCreator, IWebSecurityHelper webSecurityHelper)
        {
            this.swisProxyCreator = swisProxyCreator ?? throw new ArgumentNullException(nameof(swisProxyCreator));
            this.webSecurityHelper = webSecurityHelper ?? throw new ArgumentNullException(nameof(webSecurityHelper));
        }
        
        /// <summary>
        /// Opens a new SWIS connection for each call and disposes it afterwards. Only the first
        /// column of the first row is used, and when no row matches, Rows[0] throws instead of
        /// returning an empty name.
        /// </summary>
        public string GetInterfaceName(long interfaceId)
        {
            using (var swis = swisProxyCreator.CreateSwisConnection())
            {
                var query = $"SELECT InterfaceName FROM Orion.NPM.Interfaces WHERE InterfaceID = {interfaceId}";
                DataTable data = swis.Query(query);
                
                return webSecurityHelper.HtmlEncode(data.Rows[0].ItemArray[0].ToString());
            }
        }
    }
}
