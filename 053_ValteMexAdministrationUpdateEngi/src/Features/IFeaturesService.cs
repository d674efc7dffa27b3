/*
 * Declares the single query that returns the feature details offered for installation.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine.Features
{
    public interface IFeaturesService
    {
        /// <summary>
        /// FeaturesService returns an empty sequence for an empty or missing install chain, and a
        /// fully materialized list otherwise.
        /// </summary>
        IEnumerable<FeatureDetails> GetFeatures();
    }
}
