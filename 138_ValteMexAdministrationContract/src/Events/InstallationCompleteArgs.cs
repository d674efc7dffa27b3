/*
 * Event arguments that hold a single value: the host's name.
 */
namespace ValteMex.Administration.Contract.Events
{
    public class InstallationCompleteArgs
    {
        public string HostName { get; set; }
    }
}
