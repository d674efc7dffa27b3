/*
 * Carries the session cookie obtained at login. Success is derived from that cookie rather than
 * stored.
 */
using System.Net;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class LoginResultModel
  {
    /// <summary>
    /// True exactly when a non-null cookie was passed to the constructor.
    /// </summary>
    public bool Success => SessionCookie != null;

    public Cookie SessionCookie { get; }

    public LoginResultModel(Cookie sessionCookie)
    {
      SessionCookie = sessionCookie;
    }
  }
}
