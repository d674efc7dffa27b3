/*
 * Handler contract used by ActionManager: Initialize once with its settings, then Add for each
 * message, then Dispose.
 */
namespace ValteMex.SyslogServer.SyslogAction
{
    public interface IPerformAction
    {
        bool Initialize(string[] actionInfo);

        void Add(SyslogMessage msg);

        void Dispose();
    }
}
