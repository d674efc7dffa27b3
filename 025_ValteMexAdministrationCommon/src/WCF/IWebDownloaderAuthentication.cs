/*
 * Declares storing a named cookie with an expiry and reading back the latest one as a Cookie.
 */
using System;
using System.Net;

namespace ValteMex.Administration.Common.WCF
{
    public interface IWebDownloaderAuthentication
    {
        void RegisterCookie(string name, string value, DateTime expires);

        Cookie GetLatestCookie();
    }
}
