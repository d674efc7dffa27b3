using System;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// Product name identifier and requested version
    /// </summary>
    /// <remarks>
    /// <para>Version Number must have three parts! Otherwise such a request will be translated with trailing zeros.</para>
    /// <para>e.g. FalconInstaller.1.0 will be recognized as FalconInstaller.1.0.0</para>
    /// </remarks>
    public struct ProductUpdateDefinition
    {
        /// <param name="productId">case insensitive product name identifier</param>
        /// <param name="desiredVersion">Complete version number</param>
        public ProductUpdateDefinition(string productId, string desiredVersion) :
            this(productId, new Version(desiredVersion))
        {
        }

        /// <param name="productId">case insensitive product name identifier</param>
        /// <param name="desiredVersion">Complete version number</param>
        public ProductUpdateDefinition(string productId, Version desiredVersion)
        {
            // The id is stored unchanged, and comparison elsewhere is expected to ignore case.
            ProductId = productId;
            // Missing parts are padded with zeros, so "1.0" is stored as 1.0.0; the string
            // overload throws on text that is not a version.
            DesiredVersion = desiredVersion.EnsureTrailingZeros();
        }

        public string ProductId
        {
            get;
        }

        public Version DesiredVersion
        {
            get;
        }
    }
}
