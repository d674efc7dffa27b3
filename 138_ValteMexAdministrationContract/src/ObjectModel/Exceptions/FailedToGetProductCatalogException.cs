/*
 * Signals that product information could not be downloaded, either with caller-supplied texts or
 * with built-in defaults that point to a knowledge-base article.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class FailedToGetProductCatalogException : BaseInstallerException
    {
        /// <summary>
        /// Passes all four texts straight through to the base; none of them is checked.
        /// </summary>
        public FailedToGetProductCatalogException(string message, string description, string resolution, string kbLink)
            : base(message, description, resolution, kbLink)
        {
        }

        /// <summary>
        /// The caller's texts without a knowledge-base link.
        /// </summary>
        public FailedToGetProductCatalogException(string message, string description, string resolution)
            : base(message, description, resolution, null)
        {
        }

        /// <summary>
        /// Default texts, which stay English until Translate is called on the instance.
        /// </summary>
        public FailedToGetProductCatalogException() : base(
            "Could not download product information.",
            "We could not download any product information.",
            "Click the link for more information.",
            "https://www.vendor.example/documentation/kbloader.aspx?kb=SF4911")
        {
        }

        /// <summary>
        /// Rebuilds the four texts through the base, which reads them back under the same keys it
        /// wrote.
        /// </summary>
        protected FailedToGetProductCatalogException(SerializationInfo info, StreamingContext context) : base(
            info, context)
        {
        }
    }
}
