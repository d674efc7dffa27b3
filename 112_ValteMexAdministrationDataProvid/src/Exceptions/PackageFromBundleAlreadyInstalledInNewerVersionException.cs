/*
 * Exception for a bundle some of whose components are older than what is already installed; the
 * message names the bundle as [Id:Version] and lists the affected component names joined with ",
 * ".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders.Exceptions
{
    [Serializable]
    public class PackageFromBundleAlreadyInstalledInNewerVersionException : Exception
    {
        /// <summary>
        /// bundle must be non-null, since Id and Version are read while the message is built; an
        /// empty component list leaves the list part of the message blank.
        /// </summary>
        public PackageFromBundleAlreadyInstalledInNewerVersionException(ProductModel bundle, IEnumerable<string> affectedBundleComponents)
            : base($"The specified bundle [{bundle.Id}:{bundle.Version}] contains component/s that is/are older than already installed: {string.Join(", ", affectedBundleComponents)}." +
                   "Uninstall them or download the latest available offline installer or use the online installer.")
        {
        }

        protected PackageFromBundleAlreadyInstalledInNewerVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
