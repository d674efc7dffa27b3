/*
 * Carries the token string posted to TokenController's set-uams-token route.
 */
namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class SetUamsTokenRequest
    {
        public string Token { get; set; }
    }
}
