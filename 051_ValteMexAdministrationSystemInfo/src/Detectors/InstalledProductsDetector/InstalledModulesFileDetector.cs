/*
 * Builds the list of installed modules by listing module files and parsing each one. Files the
 * parser returns null for are skipped, so unparsable files reduce the count instead of failing the
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class InstalledModulesFileDetector : IInstalledModulesFileDetector
    {
        private readonly IOrionModuleFilesLister filesLister;
        private readonly IOrionModuleXmlParser parser;

        public InstalledModulesFileDetector(IOrionModuleFilesLister filesLister, IOrionModuleXmlParser parser)
        {
            Require.NotNull(filesLister, nameof(filesLister));
            Require.NotNull(parser, nameof(parser));

            this.filesLister = filesLister;
            this.parser = parser;
        }

        public IReadOnlyList<OrionModule> DetectInstalledModules()
        {
            // ToList parses every file during this call, so parsing cost and any exception from
            // the parser occur here rather than at later enumeration.
            return this.filesLister.GetFiles()
                .Select(path => this.parser.Parse(path))
                .Where(module => module != null)
                .ToList();
        }
    }
}
