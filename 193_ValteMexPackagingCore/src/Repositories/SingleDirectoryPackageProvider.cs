/*
 * Reads every package file in one directory while the provider is being constructed, then looks
 * packages up by identifier without checking signatures. The constructor gets one stream factory
 * per matching file. Init calls the package loader once per factory with verification turned off
 * and keeps the results in an array. If the conflict detector reports duplicated identifiers, Init
 * throws for the whole directory. After construction that array is the only state, and both public
 * lookups only read it.
 */
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.Packaging.Core.Internal;

namespace ValteMex.Packaging.Core.Repositories
{
    public class SingleDirectoryPackageProvider : IPackageProvider
    {
        /// <summary>
        /// Takes a stream factory, the context and a verify-signature flag; the internal
        /// constructor lets a caller replace LoadPackage.
        /// </summary>
        private readonly Func<Func<Stream>, PackageProviderContext, bool, IPackage> _packageLoader;
        private PackageProviderContext _context;
        private IEnumerable<IPackage> _unverifiedPackages;

        public SingleDirectoryPackageProvider(PackageProviderContext context, string directory)
            : this(context, directory, LoadPackage, GetStreams)
        {
        }

        /// <summary>
        /// The stream factory runs on the directory before Init checks the context, so a missing
        /// directory is logged even when context is null.
        /// </summary>
        internal SingleDirectoryPackageProvider(PackageProviderContext context, string directory, Func<Func<Stream>, PackageProviderContext, bool, IPackage> packageLoader, Func<string, IEnumerable<Func<Stream>>> streamFactories)
        {
            ParameterCheck.IsNotNull(packageLoader, "packageLoader");
            _packageLoader = packageLoader;
            Init(context, streamFactories(directory));
        }

        private static IEnumerable<Func<Stream>> GetStreams(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Log.WarnFormat("Directory {0} does not exist. Assuming no packages in repository", directory);
                return Enumerable.Empty<Func<Stream>>();
            }
            // Largest files load first: sizes 900, 40 and 300 bytes load in the order 900, 300,
            // 40. Each factory opens its file read-only only when it is invoked, and whoever
            // invokes it owns the stream.
            return
                Directory.EnumerateFiles(directory, "*" + Constants.PackageExtension)
                    .OrderByDescending(item => new FileInfo(item).Length)
                    .Select(item => new Func<Stream>(() =>
                    {
                        Log.DebugFormat("Opening file {0}", item);
                        return File.Open(item, FileMode.Open, FileAccess.Read);
                    }));
        }

        private void Init(PackageProviderContext context, IEnumerable<Func<Stream>> fileStream)
        {
            ParameterCheck.IsNotNull(context, "context", "Valid context must be provided.");
            if (_unverifiedPackages != null || _context != null) throw new InvalidOperationException("Already initialized.");

            LogVariables(context.VariableProvider);
            // This must come before the next line, because the loader iterator reads _context
            // while ToArray runs it.
            _context = context;

            // ToArray makes every loader call right away, so load errors and conflicts come out of
            // the constructor rather than at the first lookup.
            _unverifiedPackages = LoadAllPackagesUnverified(fileStream).ToArray();
            var conflictsDetector = new PackageConflictDetector();
            var conflicted = conflictsDetector.DetectDuplicatedPackages(_unverifiedPackages.Select(item=>item.PackageInfo)).ToList();
            if (!conflicted.Any()) return;
            var sb = new StringBuilder();
            foreach (var conflict in conflicted)
            {
                var id = string.Format("Conflicted package: {0}, {1}", conflict.PackageId, conflict.Version);
                Log.Error(id);
                sb.AppendLine(id);
            }
            throw new InvalidOperationException("There are different packages for identical package identifier." + Environment.NewLine + sb);
        }

        private static void LogVariables(IVariableProvider variableProvider)
        {
            if (!Log.IsDebugEnabled) return;

            Log.Debug("Currently available variables:");
            foreach (var v in variableProvider.GetVariables())
            {
                Log.DebugFormat("\"{0}\" => \"{1}\"", v.Key, v.Value);
            }
        }

        private IEnumerable<IPackage> LoadAllPackagesUnverified(IEnumerable<Func<Stream>> streamFactories)
        {
            foreach (var stream in streamFactories)
            {
                yield return _packageLoader(stream, _context, false);
            }
        }

        private static IPackage LoadPackage(Func<Stream> streamFactory, PackageProviderContext context, bool verifySignature)
        {
            return Package.LoadPackage(streamFactory, context, verifySignature);
        }

        public Maybe<IPackage> GetUnverifiedPackage(IPackageIdentifier packageId)
        {
            // SingleOrDefault throws if two loaded packages share id and version; when nothing
            // matches, null is passed to Maybe.FromInstance.
            return Maybe.FromInstance(_unverifiedPackages.SingleOrDefault(item =>
                    item.PackageInfo.PackageId == packageId.PackageId
                    && item.PackageInfo.Version == packageId.Version));
        }

        public IEnumerable<IPackageInfo> GetAllUnverifiedPackages()
        {
            return _unverifiedPackages.Select(item => item.PackageInfo).ToArray();
        }

        private static readonly Log Log = new Log();
    }
}
