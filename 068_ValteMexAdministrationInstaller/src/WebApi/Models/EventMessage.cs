/*
 * Describes a client event; TelemetryController forwards its Name, Message and Success values.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class EventMessage
    {
        public string Message { get; set; }

        public string PageName { get; set; }

        public string Name { get; set; }

        public bool Success { get; set; }
    }
}
