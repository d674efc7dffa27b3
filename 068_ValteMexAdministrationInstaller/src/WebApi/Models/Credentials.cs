/*
 * Carries a username and password posted to set web console credentials.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class Credentials
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
