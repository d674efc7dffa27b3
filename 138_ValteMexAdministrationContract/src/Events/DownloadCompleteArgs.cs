/*
 * Event arguments that carry nothing but the affected host's name.
 */
namespace ValteMex.Administration.Contract.Events
{
    public class DownloadCompleteArgs
    {
        public string HostName { get; set; }
    }
}
