/*
 * Reads package requirement XML files into constraint sets and merges them into one. LoadFromFiles
 * calls the file-name provider once, loads and parses each file through ParseDocument, then passes
 * the results to MergeConstraints, which combines required and conflicting specs from all sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Resources;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Loaders
{
    public class PackageRequirementsXmlLoader
    {
        public IConstraints LoadFromFiles(Func<IEnumerable<string>> fileNameProvider)
        {
            var requirementFiles = fileNameProvider();
            var requirements = new List<IConstraints>();
            foreach (var requirementFile in requirementFiles)
            {
                var xDocument = XDocument.Load(requirementFile);
                var parsedRequirements = ParseDocument(xDocument);
                requirements.Add(parsedRequirements);
            }

            return MergeConstraints(requirements);
        }

        public IConstraints MergeConstraints(IEnumerable<IConstraints> items)
        {
            // Specs are rebuilt as PackageSpec so that Distinct drops entries that PackageSpec's
            // equality treats as equal, even across files; items is enumerated once per list.
            var requiredPackages = items.SelectMany(item => item.RequiredPackages).Select(item => new PackageSpec(item.PackageId, item.VersionInterval, item.Feature)).Distinct().ToArray();
            var conflictedPackages = items.SelectMany(item => item.ConflictedPackages).Select(item => new PackageSpec(item.PackageId, item.VersionInterval, item.Feature)).Distinct().ToArray();
            return new Constraints(requiredPackages, conflictedPackages);
        }

        public IConstraints ParseDocument(XDocument cfgFile)
        {
            var packageConfig = cfgFile.Root;
            // A document without a root element yields empty constraints instead of failing.
            if (packageConfig == null)
                return new Constraints(Enumerable.Empty<IPackageSpec>(), Enumerable.Empty<IPackageSpec>());

            // Only direct children of the root named requires or conflicts are read, and the
            // root's own name is not checked; Select is deferred, so elements are parsed only when
            // these sequences are enumerated.
            var requiredPackages = packageConfig.Elements("requires").Select(ParsePackageElement);
            var conflictedPackages = packageConfig.Elements("conflicts").Select(ParsePackageElement);

            return new Constraints(requiredPackages, conflictedPackages);
        }


        private IPackageSpec ParsePackageElement(XElement packageElement)
        {
            // id and version are required: a missing attribute makes Attribute return null, and
            // reading Value then throws.
            var strPackageId = packageElement.Attribute("id").Value;
            var strVersionInterval = packageElement.Attribute("version").Value;
            // feature is optional: the explicit string conversion yields null when the attribute
            // is absent.
            var strFeature = (string)packageElement.Attribute("feature");

            return new PackageSpec(new PackageID(strPackageId), VersionInterval.Parse(strVersionInterval), FeatureName.Parse(strFeature));
        }
    }
}
