using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Provides files from specified folders.
    /// Only unique filenames are provided from each specified folder.
    /// </summary>
    public class UniqueFilesProvider
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UniqueFilesProvider(IEnumerable<string> folders)
        {
            if (folders == null)
            {
                throw new ArgumentNullException("folders");
            }
            
            // The folders are copied once, and their order sets precedence for duplicate names.
            this.SchemaFolders = folders.ToArray();
        }
        
        #region Public properties

        /// <summary>
        /// Array of root folders for schema files.
        /// </summary>
        public string[] SchemaFolders { get; private set; }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Override hook. The base returns the subfolder unchanged.
        /// </summary>
        public virtual string ValidateSubfolder(string subfolder)
        {
            return subfolder;
        }

        internal virtual IEnumerable<string> GetFilesInFolder(string folder, string searchPattern)
        {
            // A missing folder gives no files instead of an exception. Only the folder itself is
            // searched, not its subfolders.
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<string>();
            }
            else
            {
                return Directory.GetFiles(folder,searchPattern);
            }
        }

        /// <summary>
        /// Provides all allowed files (by filename and extension) from specified folders.
        /// Filenames of allowed files is unique across specified folders (the first file matching the
        /// allowed files occurance in specified folders is a subject to select).
        /// </summary>
        public IEnumerable<string> GetFiles(string searchPattern)
        {
            return this.GetFiles(String.Empty, searchPattern);
        }

        public IEnumerable<string> GetFiles(string subFolder, string searchPattern)
        {
            // This is an iterator, so these checks run on first enumeration, not at the call.
            if (subFolder == null)
            {
                throw new ArgumentNullException("subFolder");
            }

            // An empty pattern also throws ArgumentNullException.
            if(string.IsNullOrEmpty(searchPattern))
            {
                throw new ArgumentNullException("searchPattern");
            }

            // Store all files being already sent within specified folders
            // (to skip them and not to send duplicates).
            var loadedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            subFolder = ValidateSubfolder(subFolder);

            foreach (var folder in this.SchemaFolders)
            {
                var targetFolder = folder;
                // An empty subFolder leaves the folder as is, while a rooted subFolder replaces
                // it.
                targetFolder = Path.Combine(targetFolder, subFolder);
                foreach (var file in this.GetFilesInFolder(targetFolder, searchPattern))
                {
                    // Only the file name is compared, case-insensitively, so the first folder
                    // containing a name wins.
                    if (loadedFiles.Add(Path.GetFileName(file)))
                    {
                        yield return file;
                    }
                }
            }
        }

        #endregion Public methods
    }
}
