/*
 * Collects version data for executables and libraries. GetAssemblyInfoEx lazily yields one
 * AssemblyVersionData per .exe and .dll in a directory. GetNetAssemblyInfoEx walks the assembly
 * cache folders below a root and maps each library's full path to its file version and assembly
 * full name. Both use GetFromAssemblyName, which keeps its defaults when a file has no readable
 * assembly manifest, and missing version text becomes UnknownAssemblyReference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Linq;

namespace ValteMex.Diagnostics.Tasks.Extension.NonTasks
{
    public class AssemblyInfoHelper
    {
        #region Public members

        /// <summary>
        /// Placeholder written wherever a version is null, empty or could not be read.
        /// </summary>
        public const string UnknownAssemblyReference = "Unknown";

        /// <summary>
        /// Iterator, so nothing runs until enumeration starts, and a missing directory yields an
        /// empty sequence. The file list is built inside the try because yield return is not
        /// allowed in a try that has a catch, while yield break is. All .exe files come before the
        /// .dll files.
        /// </summary>
        public static IEnumerable<AssemblyVersionData> GetAssemblyInfoEx(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);

            IEnumerable<FileInfo> files;
            try
            {
                if (!dir.Exists)
                {
                    yield break;
                }

                files = dir.GetFiles("*.exe").Union(dir.GetFiles("*.dll"));
            }
            catch (DirectoryNotFoundException)
            {
                // Covers the directory vanishing between the Exists check and GetFiles; other IO
                // errors reach the caller.
                yield break;
            }

            foreach (FileInfo f in files)
            {
                var fileVersion = FileVersionInfo.GetVersionInfo(f.FullName).FileVersion;
                GetFromAssemblyName(f.FullName, out string assemblyVersion, out string strongName);
                yield return new AssemblyVersionData
                {
                    Name = f.Name,
                    FileVersion = string.IsNullOrEmpty(fileVersion) ? UnknownAssemblyReference : fileVersion,
                    Created = f.CreationTimeUtc,
                    LinkerTimestamp = GetLinkerTimestamp(f.FullName),
                    AssemblyVersion = assemblyVersion,
                    StrongName = strongName
                };
            }
        }

        /// <summary>
        /// Created is the UTC creation time, LinkerTimestamp is DateTime.MinValue when the header
        /// cannot be read, and StrongName stays empty for files without a readable manifest.
        /// </summary>
        public class AssemblyVersionData
        {
            public string Name { get; set; }
            public string FileVersion { get; set; }
            public DateTime Created { get; set; }
            public DateTime LinkerTimestamp { get; set; }
            public string AssemblyVersion { get; set; }
            public string StrongName { get; set; }
        }


        /// <summary>
        /// SortedDictionary.Add throws on a repeated key, which cannot occur within one directory
        /// because .exe and .dll names differ by extension.
        /// </summary>
        static SortedDictionary<string, string> GetAssemblyInfo(string path)
        {
            SortedDictionary<string, string> result = new SortedDictionary<string, string>();
            DirectoryInfo dir = new DirectoryInfo(path);
            foreach (FileInfo f in dir.GetFiles("*.exe"))
            {
                string version = FileVersionInfo.GetVersionInfo(f.FullName).FileVersion;
                result.Add(f.Name, (version == null) || (version == "") ? UnknownAssemblyReference : version);
            }

            foreach (FileInfo f in dir.GetFiles("*.dll"))
            {
                string version = FileVersionInfo.GetVersionInfo(f.FullName).FileVersion;
                result.Add(f.Name, (version == null) || (version == "") ? UnknownAssemblyReference : version);
            }


            return result;
        }

        /// <summary>
        /// The defaults are set first, so any failure leaves assemblyVersion as
        /// UnknownAssemblyReference and strongName empty. Version is read before FullName, so a
        /// name without a version throws before strongName is set.
        /// </summary>
        static void GetFromAssemblyName(string fileName, out string assemblyVersion, out string strongName)
        {
            strongName = string.Empty;
            assemblyVersion = UnknownAssemblyReference;
            try
            {
                AssemblyName an = AssemblyName.GetAssemblyName(fileName);
                assemblyVersion = an.Version.ToString();
                strongName = an.FullName;
            }
            catch (Exception ex)
            {
                // Only references the exception; every failure is swallowed and the defaults
                // stand.
                System.GC.KeepAlive(ex);
                // it failed with bad image exception.. not .net assembly
            }
        }

        /// <summary>
        /// Reads the first 2048 bytes and takes the 32-bit integer at offset 60 as a position. The
        /// 32-bit integer 8 bytes past that position is read as seconds after the Unix epoch. For
        /// example, if offset 60 holds 128, the seconds come from bytes 136 to 139, and a stored
        /// 3600 gives one hour after the epoch.
        /// </summary>
        private static DateTime GetLinkerTimestamp(string fullPath)
        {
            DateTime dt;
            try
            {
                const int headerPos = 60;
                var allData = new byte[2048];
                using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read))
                {
                    fs.Read(allData, 0, 2048);
                }
                dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                dt = dt.AddSeconds(BitConverter.ToInt32(allData, BitConverter.ToInt32(allData, headerPos) + 8));
            }
            catch
            {
                // Any failure, including an unreadable file or a position outside the buffer,
                // yields DateTime.MinValue.
                dt = DateTime.MinValue;
            }
            return dt;
        }
        /// <summary>
        /// Subfolders of the assembly directory, searched in this order; absent ones are skipped.
        /// </summary>
        static readonly List<string> gacFolders = new List<string> { "GAC", "GAC_32", "GAC_64", "GAC_MSIL" };

        /// <summary>
        /// Keys are full file paths, so entries stay unique across folders. A root without an
        /// assembly subfolder returns an empty dictionary.
        /// </summary>
        public static SortedDictionary<string, Tuple<string, string>[]> GetNetAssemblyInfoEx(string root)
        {
            SortedDictionary<string, Tuple<string, string>[]> result = new SortedDictionary<string, Tuple<string, string>[]>();

            root = Path.Combine(root, "assembly");
            if (!Directory.Exists(root))
            {
                return result;
            }

            // Reused buffer for the two pairs added per file; it is cleared for each file and
            // copied by ToArray, so stored arrays do not share it.
            List<Tuple<string, string>> gacenties = new List<Tuple<string, string>>(2);

            foreach (string gacFolder in gacFolders)
            {
                string path = Path.Combine(root, gacFolder);
                if (Directory.Exists(path))
                {
                    foreach (string assemblyFolder in Directory.GetDirectories(path))
                    {
                        foreach (string file in Directory.GetFiles(assemblyFolder, "*.dll", SearchOption.AllDirectories))
                        {
                            // The test applies to the whole path, so System.ni.dll, or any file
                            // under a folder containing .ni., is skipped.
                            if (file.Contains(".ni.")) continue;
                            gacenties.Clear();

                            var fileVersion = FileVersionInfo.GetVersionInfo(file).FileVersion;
                            gacenties.Add(Tuple.Create("FileVersion",
                                string.IsNullOrEmpty(fileVersion) ? UnknownAssemblyReference : fileVersion));

                            // Only the full name is kept; the empty value left by a failed read
                            // becomes UnknownAssemblyReference.
                            GetFromAssemblyName(file, out string _, out string assemblyInfo);
                            gacenties.Add(Tuple.Create("AssemblyName",
                                string.IsNullOrEmpty(assemblyInfo) ? UnknownAssemblyReference : assemblyInfo));

                            result.Add(file, gacenties.ToArray());
                        }
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
