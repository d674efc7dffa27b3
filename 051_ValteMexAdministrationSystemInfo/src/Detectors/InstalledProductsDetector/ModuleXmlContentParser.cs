/*
 * Reads a module description XML in one forward pass and fills an OrionModule from DisplayName,
 * ModuleName and ModuleVersion elements, at whatever depth they occur. A ServicePack element marks
 * the module as service pack 1. Once the reader is exhausted, the module is validated, and a
 * missing version, name or display name throws ModuleXmlParsingException. The positioned flag
 * keeps the loop from skipping the node that ReadElementString leaves the reader on.
 */
using System;
using System.Xml;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class ModuleXmlContentParser : IModuleXmlContentParser
    {
        private const string DisplayNameTag = "DisplayName";
        private const string ModuleNameTag = "ModuleName";
        private const string ModuleVersionTag = "ModuleVersion";
        private const string ServicePackTag = "ServicePack";

        public OrionModule Parse(XmlReader reader)
        {
            Require.NotNull(reader);

            OrionModule result = new OrionModule();

            // Starts false so the first iteration calls Read to reach the first node.
            bool positioned = false;
            // If an element name appears more than once, the later value overwrites the earlier
            // one.
            while (positioned || reader.Read())
            {
                positioned = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case DisplayNameTag:
                            // ReadElementString moves the reader past the element, onto the next
                            // node, so the loop does not call Read again before handling it.
                            result.DisplayName = reader.ReadElementString();
                            positioned = true;
                            break;
                        case ModuleNameTag:
                            result.ModuleName = reader.ReadElementString();
                            positioned = true;
                            break;
                        case ModuleVersionTag:
                            ParseVersion(reader, result);
                            positioned = true;
                            break;
                        // The ServicePack element's content is never read, and the reader is not
                        // advanced, so positioned stays false and Read moves into or past it.
                        case ServicePackTag:
                            ParseRelease(result);
                            break;
                    }
                }
            }

            ValidateModule(result);

            return result;
        }

        private static void ParseVersion(XmlReader reader, OrionModule module)
        {
            try
            {
                // Text that System.Version cannot parse, such as a single number or letters, and
                // an element with child elements, make the call throw. The throw is reported as
                // ModuleXmlParsingException without the original exception attached.
                module.Version = new Version(reader.ReadElementString()).EnsureTrailingZeros();
            }
            catch (Exception)
            {
                throw new ModuleXmlParsingException("Error while parsing version element");
            }
        }

        /// <summary>
        /// Always sets stage SP with number 1; nothing from the XML affects these values.
        /// </summary>
        private static void ParseRelease(OrionModule module)
        {
            try
            {
                module.Stage = ProductStage.SP;
                module.StageNumber = 1;
            }
            catch (Exception)
            {
                throw new ModuleXmlParsingException("Error while parsing hotfix element");
            }
        }

        /// <summary>
        /// Checks run in this order, and the first failure is the one reported; a name that is only
        /// whitespace counts as missing.
        /// </summary>
        private static void ValidateModule(OrionModule model)
        {
            if (model.Version == null)
            {
                throw new ModuleXmlParsingException("Missing module version element");
            }

            if (string.IsNullOrWhiteSpace(model.ModuleName))
            {
                throw new ModuleXmlParsingException("Module name element either missing or empty");
            }

            if (string.IsNullOrWhiteSpace(model.DisplayName))
            {
                throw new ModuleXmlParsingException("Display name element either missing or empty");
            }
        }
    }
}
