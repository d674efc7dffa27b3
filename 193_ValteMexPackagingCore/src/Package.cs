using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Core.Build;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// A package file: the package described by its manifest, and the data packs that the data pack
    /// plug-ins read from it.
    /// </summary>
    public class Package : IPackage
    {
        private readonly Func<Stream> streamFactory;
        private readonly PackageProviderContext context;

        private Package(IPackageInfo packageInfo, Func<Stream> streamFactory, PackageProviderContext context)
        {
            PackageInfo = packageInfo;
            this.streamFactory = streamFactory;
            this.context = context;
        }

        public IPackageInfo PackageInfo { get; }

        /// <summary>
        /// Reads the manifest; with verifySignature, a package whose signatures are missing or do not
        /// verify is refused.
        /// </summary>
        public static IPackage LoadPackage(Func<Stream> streamFactory, PackageProviderContext context, bool verifySignature)
        {
            ParameterCheck.IsNotNull(streamFactory, nameof(streamFactory));
            ParameterCheck.IsNotNull(context, nameof(context));

            using (Stream stream = streamFactory())
            using (System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(stream, FileMode.Open, FileAccess.Read))
            {
                if (verifySignature)
                {
                    var signatureManager = new PackageDigitalSignatureManager(package);
                    if (!signatureManager.IsSigned || signatureManager.VerifySignatures(false) != VerifyResult.Success)
                    {
                        throw new InvalidOperationException("Package signature is missing or not valid.");
                    }
                }

                return new Package(PackageBuilder.ReadManifest(package).ToPackageInfo(), streamFactory, context);
            }
        }

        /// <summary>
        /// Opens the package again and reads the data packs out of it before closing it.
        /// </summary>
        public IEnumerable<IPackageDataPack> GetDataPacks()
        {
            using (Stream stream = streamFactory())
            using (System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(stream, FileMode.Open, FileAccess.Read))
            {
                var medium = new PackageMedium(package, PackageBuilder.ReadManifestPart(package));
                return context.DataPackProviders
                    .SelectMany(provider => provider.GetDataPacks(medium, context.VariableReplacement))
                    .Select(dataPack => (IPackageDataPack)new LoadedDataPack(dataPack))
                    .ToArray();
            }
        }

        private class LoadedDataPack : IPackageDataPack
        {
            private readonly byte[] data;

            public LoadedDataPack(IPackageDataPack dataPack)
            {
                TargetPath = dataPack.TargetPath;
                using (var source = dataPack.GetDataStream())
                using (var copy = new MemoryStream())
                {
                    source.CopyTo(copy);
                    data = copy.ToArray();
                }
            }

            public string TargetPath { get; }

            public Stream GetDataStream()
            {
                return new MemoryStream(data, false);
            }
        }

        public override string ToString()
        {
            return PackageInfo.ToString();
        }
    }
}
