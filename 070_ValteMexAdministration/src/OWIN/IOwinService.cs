/*
 * Declares a disposable service that starts on a list of web port bindings plus a port-share
 * address, and offers a parameterless Restart.
 */
namespace ValteMex.Administration.OWIN {
    using System;
    using System.Collections.Generic;
    using ValteMex.Administration.Common.Host;

    internal interface IOwinService : IDisposable {
        void Start(IReadOnlyList<WebPortBinding> portBindings, string portShareAddress);
        void Restart();
    }
}
