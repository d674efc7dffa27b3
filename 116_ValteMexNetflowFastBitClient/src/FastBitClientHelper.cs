/*
 * Builds the flow storage service endpoint address by inserting the given host into a fixed
 * address template.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

using ValteMex.Netflow.FastBit.Contract;
using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.FastBit.Client
{
    public class FastBitClientHelper
    {
        private const string FlowStorageBinding = "net.tcp://{0}:17777/orion/nta/FlowStorageService";

        public static string RemoteFlowStorageServiceAddress(String host)
        {
            return string.Format(FlowStorageBinding, host);
        }
    }
}
