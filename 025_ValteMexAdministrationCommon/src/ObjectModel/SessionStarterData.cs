/*
 * Holds the user name and IP address associated with starting a session.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
    public class SessionStarterData
    {
        public string UserName { get; set; }
        public string IpAddress { get; set; }
    }
}
