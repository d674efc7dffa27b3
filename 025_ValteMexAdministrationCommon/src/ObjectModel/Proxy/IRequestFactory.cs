/*
 * Creates an HttpWebRequest for a given URI.
 */
using System;
using System.Net;

namespace ValteMex.Administration.Common.ObjectModel.Proxy
{
    public interface IRequestFactory
    {
        HttpWebRequest CreateRequest(Uri url);
    }
}
