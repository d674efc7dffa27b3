/*
 * Bundles two disposables so they can be passed as one, disposing both together and reporting
 * disposal once both are released.
 */
using System;
using ValteMex.Database.Client.Behaviors;

namespace ValteMex.Database.Client.Internals
{
    internal class DisposingTuple : IDisposable, IThrowIfDisposed
    {
        private volatile IDisposable First;
        private volatile IDisposable Second;

        public DisposingTuple(IDisposable first, IDisposable second)
        {
            First = first;
            Second = second;
        }

        /// <summary>
        /// After Dispose both fields are null, so this reaches the final check and throws with the
        /// type name that the default ToString supplies.
        /// </summary>
        public void ThrowIfDisposed()
        {
            First?.ThrowIfDisposed();
            Second?.ThrowIfDisposed();

            if (First == null && Second == null)
            {
                throw new ObjectDisposedException(string.Format("{0}", this));
            }
        }

        /// <summary>
        /// Nested usings dispose Second before First; nulling the fields inside does not change
        /// which objects the usings release, and either input may be null.
        /// </summary>
        public void Dispose()
        {
            using (First)
            using (Second)
            {
                First = null;
                Second = null;
            }
        }
    }
}
