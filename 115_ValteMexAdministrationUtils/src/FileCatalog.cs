/*
 * Verifies a directory tree against a signed catalog. Every file under the catalog's directory is
 * gathered, and each catalog entry is checked by content hash or, for signed file types, by
 * Authenticode. The remaining files get an Authenticode check, and anything still unverified
 * counts as an error. VerifySignature is the public entry: it checks that the catalog exists,
 * holds a read handle on it while VerifySignatureUnsafe runs, and maps failures to
 * SecurityException unless unsigned files are allowed. A single set of known files is passed
 * through the helpers and shrinks as files are verified. The class also offers a relative-path
 * helper and a sequential read stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Utils.Logger;
using ValteMex.ReleaseManagement.Model.Security;
using ValteMex.ReleaseManagement.Model.Services;

namespace ValteMex.Administration.Utils
{
    public class FileCatalog : IFileCatalog
    {
        /// <summary>
        /// Holds the path separators used by MakeRelativePath and the shared instance returned by
        /// Instance, which is built with a logging Authenticode service.
        /// </summary>
        private static class Static
        {
            internal static readonly char[] Separators = {'\\', '/'};
            internal static readonly IFileCatalog DefaultInstance = new FileCatalog(
                    AuthentiCodeService.CreateWithLogger(new RmsLoggerFactory()),
                    new ValteMexLogAdapter(typeof(FileCatalog)));
        }

        public static IFileCatalog Instance => Static.DefaultInstance;

        // File extensions with digital signature, need Authenticode verification.
        private static readonly HashSet<string> signedFileTypes = new HashSet<string>(
            new[] {".exe", ".msi", ".msp", ".msu", ".opkg", ".cab"}, StringComparer.OrdinalIgnoreCase);

        private readonly IAuthentiCodeService authentiCode;
        private readonly ILogger log;

        /// <summary>
        /// When true, a missing catalog and every verification failure are logged instead of
        /// thrown.
        /// </summary>
        public bool AllowUnsigned { get; }

        public FileCatalog(IAuthentiCodeService authentiCode, ILogger log)
        {
            this.authentiCode = authentiCode ?? throw new ArgumentNullException(nameof(authentiCode));
            this.log = log ?? throw new ArgumentNullException(nameof(log));

            // The flag is read once, here. It is set only when the variable parses as a boolean
            // true, such as "true" or "True"; a missing or unparsable value leaves it false.
            var allowUnsigned = Environment.GetEnvironmentVariable("_SWI_ALLOW_UNSIGNED");
            this.AllowUnsigned = bool.TryParse(allowUnsigned, out var allow) && allow;
        }

        /// <summary>
        ///     Verifies the Digital Signature. Catalog File Signature of the .opkg
        ///     Component Verifies the Digital Signature of Each  to the file with Microsoft Authenti Code
        /// </summary>
        /// <param name="fileCatalog"></param>
        public void VerifySignature(FileInfo fileCatalog)
        {
            if (fileCatalog == null)
            {
                throw new ArgumentNullException(nameof(fileCatalog));
            }

            // A missing catalog is only a warning when unsigned files are allowed; otherwise it is
            // an ArgumentException.
            if (!fileCatalog.Exists)
            {
                if (this.AllowUnsigned)
                {
                    this.log.WarnFormat($"Verify Signature \"{fileCatalog}\": not found.");
                    return;
                }

                throw new ArgumentException($"Verify Signature \"{fileCatalog}\": not found.", nameof(fileCatalog));
            }

            try
            {
                // Opening the catalog with FileShare.Read stops other processes from writing to it
                // while verification runs. The stream itself is never read.
                using (fileCatalog.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    this.VerifySignatureUnsafe(fileCatalog);
                }
            }
            catch (Exception ex) when (this.AllowUnsigned)
            {
                // This filtered clause is tested first, so with AllowUnsigned set every exception,
                // SecurityException included, is logged and swallowed and the method returns
                // normally.
                this.log.ErrorFormat("Verify Signature \"{0}\" error 0x{1:X}: {2}", fileCatalog, ex.HResult, ex);
            }
            catch (CommandNotFoundException ex)
            {
                // CommandNotFoundException from System.Management.Automation is rewrapped as an
                // ExternalException that carries the same HResult.
                this.log.ErrorFormat("Verify Signature \"{0}\" error 0x{1:X}: {2}", fileCatalog, ex.HResult, ex);
                throw new ExternalException($"\"{fileCatalog}\" error: {ex.GetType()}: {ex.CommandName}", ex.HResult);
            }
            catch (SecurityException ex)
            {
                // SecurityException, including the ones VerifySignatureUnsafe builds, passes
                // through unchanged.
                this.log.ErrorFormat("Verify Signature \"{0}\" error 0x{1:X}: {2}", fileCatalog, ex.HResult, ex);
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure becomes a SecurityException. Without AllowUnsigned, callers
                // therefore see only SecurityException or ExternalException here, plus the
                // argument exceptions thrown before the try.
                this.log.ErrorFormat("Verify Signature \"{0}\" error 0x{1:X}: {2}", fileCatalog, ex.HResult, ex);
                throw new SecurityException($"\"{fileCatalog}\" error: {ex.GetType()}: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Collects errors instead of stopping at the first one, then throws a single
        /// SecurityException that summarizes them. Success requires no errors and at least one file
        /// verified by hash or by Authenticode.
        /// </summary>
        private void VerifySignatureUnsafe(FileInfo fileCatalog)
        {
            var errors = new List<Exception>();

            var knownFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // knownFiles starts as every file under the catalog's directory, searched recursively,
            // as full paths.
            var basePath = this.VerifyGetBasePath(fileCatalog, knownFiles);

            knownFiles.Remove(fileCatalog.FullName); // We do not verify the catalog file.

            // Use each Hash or AuthentiCode
            var success = false;
            // Keys are used as relative paths and values as hash text. A key that is not a string
            // arrives as null, Path.Combine then throws, and the catch below records that
            // exception.
            var hashes = this.authentiCode.GetDataFileContent(fileCatalog);
            // One hash algorithm instance is reused for all entries and disposed after the loop.
            using (var hashAlgorithm = this.authentiCode.CreateHashAlgorithm())
            {
                foreach (DictionaryEntry entry in hashes)
                {
                    try
                    {
                        if (VerifyContentHash(basePath, entry.Key as string, entry.Value as string, hashAlgorithm,
                            knownFiles, errors))
                        {
                            success = true; // At least one file verified
                        }
                    }
                    catch (Exception ex)
                    {
                        // SourceException is the captured exception itself, so this records ex,
                        // and a failing entry does not stop the remaining entries.
                        errors.Add(ExceptionDispatchInfo.Capture(ex).SourceException);
                    }
                }
            }

            // Package files not listed in the catalog are dropped without an Authenticode check,
            // so they neither count as verified nor get reported as unverified.
            knownFiles.RemoveWhere(f => ".opkg".Equals(Path.GetExtension(f), StringComparison.OrdinalIgnoreCase));
            // Each file that is left gets an Authenticode check, and a single passing file sets
            // success even when other files fail.
            success = this.VerifyAuthenticodeSignatures(success, knownFiles, errors);

            // VerifyAuthenticodeSignatures removes each file before checking it, so only files it
            // could not remove, for example when building the FileInfo threw, are reported here.
            foreach (var file in knownFiles)
            {
                var message = "Unverified file \"" + file + "\"";
                errors.Add(new SecurityException(message));
                this.log.Warn(message);
            }

            // Generate a useful exception message
            if (errors.Count == 1)
            {
                // With one error, its type and message go into the text and the error becomes the
                // inner exception.
                var msg = errors[0].GetType().FullName + ": " + errors[0].Message;
                throw new SecurityException($"\"{fileCatalog}\" {msg}", errors[0]);
            }

            if (errors.Count > 1)
            {
                // With several errors, the message uses the first error followed by "...", and the
                // inner exception is a flattened AggregateException of all of them.
                var error = new AggregateException(errors).Flatten();
                var msg = errors[0].GetType().FullName + ": " + errors[0].Message;
                throw new SecurityException($"\"{fileCatalog}\" {msg}...", error);
            }

            // This is reached only when there are no errors. If nothing was verified at all, for
            // example with an empty catalog in a directory holding only the catalog, verification
            // still fails.
            if (!success)
            {
                this.log.ErrorFormat("\"{0}\" found nothing to verify.", fileCatalog);
                throw new SecurityException($"\"{fileCatalog}\" found nothing to verify.");
            }

            this.log.InfoFormat("Verify Signature \"{0}\" Authenticode and Hashes OK.", fileCatalog);
        }

        /// <summary>
        /// Removes each remaining file from the set before its Authenticode check, so a failed
        /// check is recorded in errors but never reported again as unverified. Returns true if the
        /// incoming flag was true or any check passed.
        /// </summary>
        private bool VerifyAuthenticodeSignatures(bool verified, ISet<string> knownFiles, List<Exception> errors)
        {
            foreach (var file in knownFiles.ToArray()) // ToArray required because the loop removes from knownFiles
            {
                try
                {
                    var fileInfo = new FileInfo(file);
                    knownFiles.Remove(fileInfo.FullName);
                    this.authentiCode.VerifyAuthenticodeSignature(fileInfo);
                    verified = true;
                }
                catch (Exception ex)
                {
                    errors.Add(ExceptionDispatchInfo.Capture(ex).SourceException);
                }
            }

            return verified;
        }

        /// <summary>
        /// Uses the catalog's directory, or the executing directory if the catalog has none, and
        /// ensures the path ends in a separator so relative entries combine beneath it; "C:\pkg"
        /// becomes "C:\pkg\". It then adds every file under that path to knownFiles.
        /// </summary>
        private string VerifyGetBasePath(FileInfo fileCatalog, ISet<string> knownFiles)
        {
            var basePath = fileCatalog.Directory?.FullName ?? EnvironmentUtils.GetExecutingDirectory();
            if (basePath[basePath.Length - 1] != Path.DirectorySeparatorChar
                && basePath[basePath.Length - 1] != Path.AltDirectorySeparatorChar)
            {
                basePath += Path.DirectorySeparatorChar;
            }

            this.log.TraceFormat("Verify Signature BasePath = '{0}'", basePath);
            // All subdirectories are searched, so every file in the tree must either be listed in
            // the catalog or pass Authenticode.
            knownFiles.UnionWith(Directory.GetFiles(basePath, "*.*", SearchOption.AllDirectories).Select(Path.GetFullPath));
            return basePath;
        }

        /// <summary>
        /// Returns true when the entry's file exists and either passes Authenticode, for signed
        /// types, or matches its hash. A hash mismatch or a missing file adds an error and returns
        /// false, while an Authenticode failure throws to the caller's catch.
        /// </summary>
        private bool VerifyContentHash(string basePath, string relative, string hashText,
            HashAlgorithm hashAlgorithm, HashSet<string> knownFiles, List<Exception> errors)
        {
            // Path.Combine returns the second argument unchanged when it is rooted, so an absolute
            // entry is checked at its own location rather than under basePath.
            var path = Path.Combine(basePath, relative);
            this.log.TraceFormat("Verify Signature \"{0}\" Hash ...", path);
            var fileInfo = new FileInfo(path);
            if (fileInfo.Exists)
            {
                // Removing the file here keeps it out of the later Authenticode pass and out of
                // the unverified report.
                knownFiles.Remove(fileInfo.FullName);

                // Signed types skip the hash check and get their Authenticode check here. Since
                // they were removed from knownFiles, the Authenticode pass will not see them.
                if (signedFileTypes.Contains(fileInfo.Extension))
                {
                    this.log.InfoFormat("Verify Signature \"{0}\": Deferred.", relative);
                    this.authentiCode.VerifyAuthenticodeSignature(fileInfo);
                    return true;
                }

                string actualHash;
                using (var sr = ReaderStream(fileInfo))
                {
                    // The digest is compared as Base64 text with an ordinal, case-sensitive
                    // comparison, so the catalog's hash text must match that encoding exactly.
                    actualHash = Convert.ToBase64String(hashAlgorithm.ComputeHash(sr), Base64FormattingOptions.None);
                }

                if (actualHash != hashText)
                {
                    this.log.ErrorFormat("Verify Signature \"{0}\" Error: hash '{1}' not equal to expected {2}",
                        fileInfo.FullName, actualHash, hashText);
                    errors.Add(new SecurityException("'" + fileInfo.FullName + "' hash verification failed."));
                    return false;
                }

                this.log.InfoFormat("Verify Signature \"{0}\": Valid. '{1}'", relative, hashText);
                return true;
            }

            this.log.ErrorFormat("File not found \"{0}\".", path);
            // A listed file that does not exist is an error even when other entries verify.
            errors.Add(new FileNotFoundException("File not found \"" + relative + "\".", path));
            return false;
        }

        /// <summary>
        ///     Path.GetRelativePath Polyfill
        /// </summary>
        /// <param name="basePath"></param>
        /// <param name="path"></param>
        public static string MakeRelativePath(string basePath, string path)
        {
            // Splits both paths on either separator and discards empty parts. It counts the
            // leading parts that match case-insensitively, never counting the path's last part,
            // which is taken as the file name. It then emits one "../" per unmatched base part,
            // followed by the rest of the path joined with "/". For base "C:\a\b" and path
            // "C:\a\c\f.txt", the parts are [C:,a,b] and [C:,a,c,f.txt], common is 2, and the
            // result is "../c/f.txt".
            var pathParts = new List<string>(path.Split(Static.Separators, StringSplitOptions.RemoveEmptyEntries));
            var baseParts = new List<string>(basePath.Split(Static.Separators, StringSplitOptions.RemoveEmptyEntries));

            var min = Math.Min(pathParts.Count - 1 /*because one is the filename*/, baseParts.Count);
            int common;
            for (common = 0; common < min; common++)
            {
                if (!string.Equals(pathParts[common], baseParts[common], StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
            }

            var result = new StringBuilder();
            if (common < baseParts.Count) // Go up to common
            {
                for (var i = 0; i < baseParts.Count - common; i++) // Keep in count file
                {
                    result.Append("../");
                }
            }

            for (var i = common; i < pathParts.Count - 1; i++)
            {
                result.Append(pathParts[i]);
                result.Append("/");
            }

            // An empty path, or one made only of separators, leaves pathParts empty, and this
            // index then throws ArgumentOutOfRangeException.
            result.Append(pathParts[pathParts.Count - 1]);

            // A trailing separator on the input path is kept as a trailing "/" on the result.
            if (path.EndsWith("\\", StringComparison.Ordinal) || path.EndsWith("/", StringComparison.Ordinal))
            {
                result.Append("/");
            }

            return result.ToString();
        }

        /// <summary>
        /// Opens a read-only stream that others may read at the same time, with a 64 KiB buffer and
        /// a sequential-scan hint. The caller owns the stream and must dispose it.
        /// </summary>
        public static Stream ReaderStream(FileInfo fileInfo)
        {
            return new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read, 65536,
                FileOptions.SequentialScan);
        }
    }
}
