/*
 * Pairs a server type with a high-availability flag; the default is a main poller without HA.
 */
using System;


namespace ValteMex.Administration.Contract.ObjectModel
{
    public class ServerRole
    {
        public ServerRole() : this(OrionServerType.MainPoller, isHa: false)
        {
        }

        public ServerRole(OrionServerType serverType, bool isHa)
        {
            ServerType = serverType;
            IsHa = isHa;
        }

        public OrionServerType ServerType { get; set; }
        public bool IsHa { get; }
        /// <summary>
        /// True for any type other than main poller and for an HA main poller; only a plain main
        /// poller gives false.
        /// </summary>
        public bool IsScalabilityEngine => ServerType != OrionServerType.MainPoller || IsHa;

        public override string ToString()
        {
            return $"Type={ServerType}, IsHA={IsHa}";
        }
    }
}
