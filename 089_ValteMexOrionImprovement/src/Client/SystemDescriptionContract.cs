/*
 * Request body that pairs a user ID and an install session ID with a system snapshot.
 */
namespace ValteMex.OrionImprovement.Client
{
    public class SystemDescriptionContract
    {
        public string userId { get; set; }
        public string installSessionId { get; set; }
        public SystemDescription systemDescription { get; set; }
    }
}
