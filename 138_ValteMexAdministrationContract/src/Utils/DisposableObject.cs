/*
 * Wraps a callback as an IDisposable so a using block runs it on exit; each Dispose call runs it
 * again, and a null callback fails only when Dispose runs.
 */
using System;

namespace ValteMex.Administration.Contract.Utils
{
    public sealed class DisposableObject : IDisposable
    {
        private readonly Action disposeAction;

        public DisposableObject(Action disposeAction)
        {
            this.disposeAction = disposeAction;
        }

        public void Dispose()
        {
            disposeAction.Invoke();
        }
    }
}
