/*
 * Signals that installed modules are not recognized by the product catalog. The message starts as
 * an English template whose {0} appears twice, and only the overridden Translate fills it with
 * module names, so Message shows the raw placeholder until Translate runs. The module list travels
 * through serialization under its own key beside the base texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class ProductsNotFoundInProductCatalogException : BaseInstallerException
    {
        private const string Missingmodules = "MissingModules";
        private const string textToDisplay = "The current version(s) of {0} is/are not recognized. To resolve, download and run the latest version of the Platform Installer from the Customer Portal, or uninstall {0}.";
        private readonly IReadOnlyList<OrionModule> missingModules;

        public ProductsNotFoundInProductCatalogException(IReadOnlyList<OrionModule> missingModules) : base(
            textToDisplay, 
            "", 
            "", 
            "")
        {
            Require.NotEmpty(missingModules, "missingModules");
            this.missingModules = missingModules;
        }

        protected ProductsNotFoundInProductCatalogException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            missingModules = (IReadOnlyList<OrionModule>)info.GetValue(Missingmodules, typeof(IReadOnlyList<OrionModule>));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(Missingmodules, missingModules);
        }

        public override BaseInstallerException Translate(ITranslator translator)
        {
            // Uses each module's DisplayName unless it is null or empty, otherwise ModuleName:
            // display names "A" and "" with module name "B" give "A, B".
            string values = string.Join(", ", missingModules.Select(module => module.DisplayName.IsNullOrEmpty() ? module.ModuleName : module.DisplayName));
            // Replaces the base Translate entirely: the description, resolution and link stay as
            // set.
            message = translator.Translate(message, values);
            return this;
        }
    }
}
