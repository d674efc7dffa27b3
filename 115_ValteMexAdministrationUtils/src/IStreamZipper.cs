/*
 * Abstracts writing a zip archive at a path from a collection of entry descriptions.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Utils
{
    public interface IStreamZipper
    {
        void Zip(string path, IReadOnlyCollection<ZipInfo> zipInfo);
    }
}
