using System;

using ValteMex.Licensing.Gen4.Interfaces;
using System.Security.Cryptography;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// this is the primary store. It usually does not need to be renumerated beyond these final defined entries because
    /// the Internal store also incorporates some abstraction abilities - such that the NEW softare desires can be persisted
    /// in case the store is exported to an ancillary older version of the software.
    /// </summary>
    public interface IPrimaryStore : IDisposable {
        /// <summary>
        /// Records he last known corruption state of the store, because we can happily continue operate on a store
        /// which in-memory we know to be corrupt.
        /// </summary>
        bool                            IsCorrupt                   { get; }
        /// <summary>
        /// Unencrypted companion store. It holds non-licensing data kept next to this store.
        /// </summary>
        IAncillaryStore                 AncillaryStore              { get; }
        InternalSettings                InternalSettings            { get; }
        LicenseContainerRoot            ContainerRoot               { get; }
        ILicenseValidator               Validator                   { get; } 

        /// <summary>
        /// Revision counter of the store's contents.
        /// </summary>
        long                            InternalRevision            { get; }

        #region Access LifeCycle
        /// <summary>
        /// Call before using the other members.
        /// </summary>
        bool    Initialize          ();
        bool    Save                ();
        void    SelfDestruct        ();
        /// <summary>
        /// Listeners registered here are notified through Notify. Pair each call with
        /// HaltChangeNotification to stop notifications.
        /// </summary>
        void    RequestChangeNotification (EventHandler<EventArgs> listener);
        void    HaltChangeNotification    (EventHandler<EventArgs> listener);
        /// <summary>
        /// Raises change notification to the registered listeners.
        /// </summary>
        void    Notify              ();
        #endregion

    }

}
