/*
 * Looks up node display data over SWIS: a node's name, and the display name of the engine that
 * receives its flow data. Each call opens its own SWIS connection from the creator and disposes it
 * before returning.
 */
using ValteMex.Orion.Core.Common.Swis;
using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Common
{
    public class NodeHelper : INodeHelper
    {
        private readonly ValteMex.Orion.Core.Common.Swis.ISwisConnectionProxyCreator swisProxyCreator;
        private readonly IWebSecurityHelper webSecurityHelper;

        /// <summary>
        /// The public constructor takes the creator from the shared SWIS connection proxy pool; the
        /// internal one accepts any creator.
        /// </summary>
        public NodeHelper(IWebSecurityHelper webSecurityHelper)
            : this(SwisConnectionProxyPool.GetCreator(), webSecurityHelper)
        {
        }

        internal NodeHelper(ValteMex.Orion.Core.Common.Swis.ISwisConnectionProxyCreator swisProxyCreator,
            IWebSecurityHelper webSecurityHelper)
        {
            this.swisProxyCreator = swisProxyCreator ?? throw new ArgumentNullException(nameof(swisProxyCreator));
            this.webSecurityHelper = webSecurityHelper ?? throw new ArgumentNullException(nameof(webSecurityHelper));
        }

        public string GetNodeName(long nodeId)
        {
            using (var proxy = swisProxyCreator.CreateSwisConnection())
            {
                var query = "SELECT NodeName FROM Orion.Nodes WHERE NodeID = @NodeId";
                var dtNodeName = proxy.Query(query, new Dictionary<string, object> { { "NodeId", nodeId } });
                // No matching node gives an empty string. Otherwise the first row's first column
                // is HTML-encoded through webSecurityHelper.
                return dtNodeName.Rows.Count == 0
                    ? string.Empty
                    : webSecurityHelper.HtmlEncode(dtNodeName.Rows[0].ItemArray[0].ToString());
            }
        }

        public string GetReceivingEngine(int nodeId)
        {
            using (var proxy = swisProxyCreator.CreateSwisConnection())
            {
                var query = @"SELECT e.DisplayName
                FROM Orion.Netflow.NodeSources ns
                JOIN Orion.Engines e ON ns.EngineID = e.EngineID
                WHERE NodeID = @NodeId";
                var dtNodeName = proxy.Query(query, new Dictionary<string, object> { { "NodeId", nodeId } });
                // Returns the first matching engine's display name without HTML encoding, or an
                // empty string when the node has no source row.
                return dtNodeName.Rows.Count == 0
                    ? string.Empty
                    : dtNodeName.Rows[0].ItemArray[0].ToString();
            }
        }
    }
}
