/*
 * Declares a starter whose Start takes a URL and returns an IDisposable handle.
 */
namespace ValteMex.Administration.OWIN
{
    using System;

    internal interface IOwinStarter
    {
        IDisposable Start(string url);
    }
}
