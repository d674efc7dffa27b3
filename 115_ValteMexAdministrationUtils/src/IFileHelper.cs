/*
 * Abstracts recursive file listing and deletion that skip ignored paths, plus directory copying
 * and a directory lookup. Listing reports errors through an out AggregateException.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.Utils
{
    public interface IFileHelper
    {
        List<string> GetFilesRecursively(string rootPath, IEnumerable<string> ignorePaths, out AggregateException exception);
        void DeleteDirectoryRecursively(string rootPath, IEnumerable<string> ignorePaths = null);
        void CopyDirectory(string sourceDirName, string destDirName);
        string GetValteMexDir();
    }
}
