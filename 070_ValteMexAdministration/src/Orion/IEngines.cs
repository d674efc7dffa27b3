/*
 * Declares an integer server id, a keep-alive update and check that outputs a host name, a
 * database-read version, and Refresh.
 */
namespace ValteMex.Administration.Orion
{
    using System;

    internal interface IEngines
    {
        int LocalOrionServerId { get; }
        bool UpdateKeepAliveAndCheck(out string hostName);
        Version GetMyVersionFromDb();
        void Refresh();
    }
}
