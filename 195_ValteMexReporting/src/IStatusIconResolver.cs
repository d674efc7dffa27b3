using System;

namespace ValteMex.Reporting
{
    /// <summary>
    /// Resolves image set definitions into file paths
    /// </summary>
    [UseByCoreOnly]
    public interface IStatusIconResolver
    {
        /// <summary>
        /// Query image size
        /// </summary>
        /// <param name="entityName">Provider name</param>
        /// <param name="bSmall">Size determines whether small or big icon is used</param>
        /// <returns>Image size in pixels, null means missing size or missing image for this entity</returns>
        Tuple<int, int> GetImageSize(string entityName, bool bSmall);
        /// <summary>
        /// Get an absolute path to the appropriate status image
        /// </summary>
        /// <param name="entityName">Provider name</param>
        /// <param name="statusId">Status code</param>
        /// <param name="bSmall">Size determines whether small or big icon is requested</param>
        /// <param name="hint">Image set identifier that helps the resolver pick the image; an empty string when none is known.</param>
        /// <returns>Image path as accepted by Image.ImageUrl property, or null in the case of failure of any kind.</returns>
        string GetImagePath(string entityName, int statusId, bool bSmall, string hint);
    }
}
