/*
 * Returns the local computer's NetBIOS name from Environment.MachineName, with Default as a shared
 * instance.
 */
using System;

namespace ValteMex.Netflow.Common
{
    public class HostNameProvider : IHostNameProvider
    {
        public static readonly HostNameProvider Default = new HostNameProvider();

        public string GetLocalMachineName()
        {
            return Environment.MachineName;
        }
    }
}
