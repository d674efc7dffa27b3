/*
 * Writes a package into a caller-supplied stream through System.IO.Packaging. Build first stores
 * the manifest's metadata section as an XML part, linked from the package by a manifest
 * relationship. It then hands one build context to each part builder in turn, fills the core
 * package properties and, when a certificate was supplied, signs the result. ReadManifestPart and
 * ReadManifest walk the same path in reverse: they find the part by that relationship type and
 * deserialize it back into a metadata section. The builder list and certificate are fixed at
 * construction and shared by every Build call.
 */
namespace ValteMex.Packaging.Core.Build
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml.Serialization;
    using ValteMex.Logging;
    using ValteMex.Packaging.Contract;
    using ValteMex.Packaging.Contract.Build;
    using ValteMex.Packaging.Core.ManifestSections.Metadata;

    /// <summary>
    /// Represents builder of the package.
    /// </summary>
    public class PackageBuilder
    {
        private static readonly Log log = new();

        /// <summary>
        /// Run in enumeration order by Build. The sequence is enumerated again on each Build call,
        /// so a lazily computed sequence is evaluated anew every time.
        /// </summary>
        private readonly IEnumerable<IPackagePartBuilder> builders;

        private readonly Maybe<X509Certificate> certificate;

        /// <summary>
        /// Initializes new instance of the package builder.
        /// </summary>
        /// <param name="builders">List of part builders.</param>
        /// <param name="certificate">Optional certificate used for building the package.</param>
        /// <exception cref="ArgumentNullException"><paramref name="builders"/> is <see langword="null"/></exception>
        public PackageBuilder(IEnumerable<IPackagePartBuilder> builders, Maybe<X509Certificate> certificate)
        {
            ParameterCheck.IsNotNull(builders, nameof(builders), "Parameter builders cannot be null.");

            this.builders = builders;
            // A null certificate is normalized to None, so Build only needs to test HasValue.
            this.certificate = certificate ?? Maybe.None<X509Certificate>();
        }

        /// <summary>
        /// Builds the package.
        /// </summary>
        /// <param name="manifest">manifest specifying how to build the package.</param>
        /// <param name="dataSourceDirectory">Data source directory.</param>
        /// <param name="outStream">Stream where the package should be writen.</param>
        /// <exception cref="ArgumentNullException"><paramref name="outStream"/>, <paramref name="dataSourceDirectory"/> or <paramref name="manifest"/> is <see langword="null"/></exception>
        public void Build(IManifest manifest, string dataSourceDirectory, Stream outStream)
            => Build(manifest, dataSourceDirectory, outStream, null);

        /// <summary>
        /// Builds the package.
        /// </summary>
        /// <param name="manifest">manifest specifying how to build the package.</param>
        /// <param name="dataSourceDirectory">Data source directory.</param>
        /// <param name="outStream">Stream where the package should be writen.</param>
        /// <param name="variableProvider"></param>
        /// <exception cref="ArgumentNullException"><paramref name="outStream"/>, <paramref name="dataSourceDirectory"/> or <paramref name="manifest"/> is <see langword="null"/></exception>
        public void Build(IManifest manifest, string dataSourceDirectory, Stream outStream, IVariableReplacement? variableProvider)
        {
            ParameterCheck.IsNotNull(manifest, nameof(manifest), "Manifest must not be null.");
            ParameterCheck.IsNotNull(dataSourceDirectory, nameof(dataSourceDirectory), "You have to specify source directory.");
            ParameterCheck.IsNotNull(outStream, nameof(outStream));

            log.InfoFormat("Start building package {0}.", manifest.PackageInfo.ToString());
            // Without a supplied provider an empty variable set is used, so the build context
            // always receives a non-null provider.
            variableProvider ??= VariableProvider.Create('#', new Dictionary<string, string>());
            // The guard skips enumerating the variables when info logging is off.
            if (log.IsInfoEnabled)
            {
                log.Info("Available build-time variables:");
                foreach (var kv in variableProvider.GetVariables())
                {
                    log.InfoFormat("\tKey:{0} Value:{1}", kv.Key, kv.Value);
                }
            }

            // FileMode.Create starts a new package in outStream. The package is closed and
            // disposed before Build returns.
            using (Package package = Package.Open(outStream, FileMode.Create, FileAccess.ReadWrite))
            {
                log.Info("Writing manifest.");
                // The manifest is written before any part builder runs, and its part is handed to
                // the medium that the builders receive through the context.
                var manifestPart = WriteManifest(package, manifest);
                PackageMedium medium = new PackageMedium(package, manifestPart);

                PackageBuildContext context = new PackageBuildContext(dataSourceDirectory, manifest, medium, variableProvider);

                log.Info("Adding package sections");
                // Builders run one after another against one shared context and medium, so each
                // writes into the same package as the builders before it.
                foreach (IPackagePartBuilder builder in builders)
                {
                    builder.AppendPackageParts(context);
                }

                // Identifier and Title both take the package id, Version takes the version's
                // string form and Creator is a fixed string.
                log.Info("Completing metadata.");
                package.PackageProperties.Identifier = manifest.PackageInfo.PackageId.Value;
                package.PackageProperties.Version = manifest.PackageInfo.Version.ToString();
                package.PackageProperties.Title = manifest.PackageInfo.PackageId.Value;
                package.PackageProperties.Creator = "ValteMex";

                // Signing comes after every builder has added its parts, because Sign collects the
                // part URIs present at that moment.
                if (certificate.HasValue)
                {
                    log.Info("Signing package.");
                    Sign(package, CertificateEmbeddingOption.InSignaturePart, certificate.Value);
                }

                package.Close();
            }

            log.Info("Package builded successfully.");
        }

        private static PackagePart WriteManifest(Package package, IManifest manifest)
        {
            // Single throws when the manifest holds zero or several metadata sections. Only this
            // section is serialized into the package here; other manifest sections are not written
            // by this method.
            MetadataSection metadataSection = manifest.ManifestSections.OfType<MetadataSection>().Single();
            // The part name comes from the escaped package id: for id Sample.Tools the part URI is
            // /Sample.Tools, and characters such as spaces are percent-escaped first.
            Uri manifestUri = PackUriHelper.CreatePartUri(new Uri(Uri.EscapeDataString(manifest.PackageInfo.PackageId.Value), UriKind.Relative));
            package.CreateRelationship(manifestUri, TargetMode.Internal, Namespaces.PackageRelationshipNamespace + Core.Constants.ManifestRelationshipType);
            PackagePart manifestPart = package.CreatePart(manifestUri, ContentTypes.Default, CompressionOption.Maximum) ?? throw new InvalidOperationException("Cannot create package part for manifest.");

            XmlSerializer serializer = new XmlSerializer(typeof(MetadataSection));
            using (var manifestStream = manifestPart.GetStream())
            {
                serializer.Serialize(manifestStream, metadataSection);
            }
            return manifestPart;
        }

        internal static PackagePart ReadManifestPart(Package package)
        {
            ParameterCheck.IsNotNull(package, nameof(package), "Package must be specified.");

            // Looks up the same relationship type that WriteManifest creates. SingleOrDefault
            // throws when the package holds more than one such relationship.
            PackageRelationship? manifestRelationship = package.GetRelationshipsByType(Namespaces.PackageRelationshipNamespace + Core.Constants.ManifestRelationshipType)
                                           .SingleOrDefault();
            if (manifestRelationship is null)
            {
                throw new InvalidOperationException("Manifest not found in the package");
            }

            return package.GetPart(manifestRelationship.TargetUri);
        }

        internal static MetadataSection ReadManifest(Package package)
        {
            ParameterCheck.IsNotNull(package, nameof(package), "Package must be specified.");

            var manifestPart = ReadManifestPart(package);

            // Uses the same MetadataSection serializer as WriteManifest, so the part reads back
            // into the type that was written.
            XmlSerializer serializer = new XmlSerializer(typeof(MetadataSection));
            using (var manifestDataStream = manifestPart.GetStream())
            {
                return (MetadataSection)serializer.Deserialize(manifestDataStream);
            }
        }

        void Sign(Package package, CertificateEmbeddingOption certificateEmbeddingOption, X509Certificate certificate)
        {
            PackageDigitalSignatureManager manager = new PackageDigitalSignatureManager(package) { CertificateOption = certificateEmbeddingOption };
            IEnumerable<Uri> uris = package.GetParts().Select(part => part.Uri);
            // Appends the relationships part of the signature origin, so the signed list covers
            // that part as well as every part currently in the package.
            uris = uris.Concat(Enumerable.Repeat(PackUriHelper.GetRelationshipPartUri(manager.SignatureOrigin), 1));
            manager.Sign(uris.ToArray(), certificate);
        }
    }
}
