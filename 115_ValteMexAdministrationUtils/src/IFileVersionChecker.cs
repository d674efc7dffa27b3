/*
 * Abstracts reading a file's version as a System.Version.
 */
using System;

namespace ValteMex.Administration.Utils
{
    public interface IFileVersionChecker
    {
        Version GetFileVersion(string filePath);
    }
}
