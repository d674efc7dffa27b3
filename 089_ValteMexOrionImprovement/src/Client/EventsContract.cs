/*
 * Carries a user id, an install session id and an array of events as one message.
 */
namespace ValteMex.OrionImprovement.Client
{
    public class EventsContract
    {
        public string userId { get; set; }
        public string installSessionId { get; set; }

        public OipEvent[] steps { get; set; } 
    }
}
