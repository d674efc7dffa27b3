/*
 * Event arguments that hold only the name of the host concerned.
 */
namespace ValteMex.Administration.Contract.Events
{
    public class ConfigurationCompleteArgs
    {
        public string HostName { get; set; }
    }
}
