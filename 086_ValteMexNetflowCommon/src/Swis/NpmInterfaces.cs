/*
 * Wraps two SWIS verbs on the Orion.NPM.Interfaces entity, serializing each argument into an XML
 * element with SwisHelper and deserializing the returned element into a discovery result.
 * DiscoverInterfacesOnNode turns every result code other than success into an exception, logs it
 * and rethrows. AddInterfacesToNpm returns the result unchecked, so the caller must inspect its
 * code.
 */
using ValteMex.Interfaces.Common.Models.Discovery;
using ValteMex.Logging;
using System;

namespace ValteMex.Netflow.Common.Swis
{
    public static class NpmInterfaces
    {
        private static Log log = new Log();


        public static DiscoveredLiteInterface[] DiscoverInterfacesOnNode(SwisInvoke swisInvoke, int nodeId)
        {
            try
            {
                var result = SwisHelper.DeserializeObjectFromSWIS<LiteDiscoveryResult>(
                swisInvoke.Invoke(
                    "Orion.NPM.Interfaces", "DiscoverInterfacesOnNode", SwisHelper.SerializeObjectForSWIS(nodeId)));

                // Each failure code becomes an exception with its own message, and an unknown code
                // names its value.
                switch (result.Result)
                {
                    case LiteDiscoveryResultCode.GenericError:
                        throw new Exception("Generic error while getting list of interfaces for node.");
                    case LiteDiscoveryResultCode.InvalidNode:
                        throw new Exception("Node doesn't exist.");
                    case LiteDiscoveryResultCode.Succeed:
                        // Only the success case returns, after logging the number of interfaces.
                        log.InfoFormat("Interfaces for node: {0} succesfully returned. Count of interfaces: {1}", nodeId, result.DiscoveredInterfaces.Length);
                        return result.DiscoveredInterfaces;
                    default:
                        throw new Exception(string.Format("Unknown result code: {0}.", result.Result));
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the bare throw keeps the original exception and
                // stack trace for the caller.
                log.ErrorFormat("Error while getting list of interfaces for node: {0}. Error: {1}", nodeId, ex.Message);
                throw;
            }

        }

        public static LiteDiscoveryResult AddInterfacesToNpm(SwisInvoke swisInvoke, int nodeId, DiscoveredLiteInterface[] interfaces, AddPollers pollers)
        {
            // The node id, the interface array and the poller setting are each serialized as a
            // separate XML element argument.
            return SwisHelper.DeserializeObjectFromSWIS<LiteDiscoveryResult>(
                swisInvoke.Invoke("Orion.NPM.Interfaces", "AddInterfacesOnNode",
                    SwisHelper.SerializeObjectForSWIS(nodeId),
                    SwisHelper.SerializeObjectForSWIS(interfaces),
                    SwisHelper.SerializeObjectForSWIS(AddPollers.EnabledWithStatHistory)));
        }

    }
}
