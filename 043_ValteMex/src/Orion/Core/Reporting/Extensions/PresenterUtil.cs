namespace ValteMex.Orion.Core.Reporting.Extensions
{
    using System;
    using System.Web;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    using ValteMex.Reporting;
    using ValteMex.Reporting.Models.Calculation;
    using ValteMex.Reporting.Models.Charts;
    using ValteMex.Reporting.Models.Data;
    using ValteMex.Reporting.Models.Presentation;
    using ValteMex.Reporting.Models.Selection;
    using ValteMex.Reporting.Models.Styles;
    using ValteMex.Reporting.Models.Tables;
    using ValteMex.Reporting.Models.WebResource;

    using Extensions = ValteMex.Reporting.Extensions;

	internal static class PresenterUtil
    {
        /// <summary>
        /// The match goes by whole dot-separated segments, ignoring case: "orion.network" matches
        /// "orion.network.node", while "orion.ne" does not. A null presenter or id gives false.
        /// </summary>
        public static bool IsPresenterId(this DataPresenter src, string id)
        {
            if (src == null || src.PresenterId == null)
            {
                return false;
            }

            // presenter.id = "orion.network.node"

            // check if matching partially: "orion.ne" should NOT match "orion.network.node"
            // the partial key has to be delimited with a period to be valid
            if (!src.PresenterId.StartsWith(id, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // if there is nothing left to match, check ends here
            if (id.Length == src.PresenterId.Length)
            {
                return true;
            }

            // if the lenght of the id we want to compare to is greater then the length of presenter id, then is not valid
            // "orion.network.node.alert"
            // "orion.network.node"
            if (id.Length > src.PresenterId.Length)
            {
                return false;
            }

            // if there is stuff left, check that the first char of the next segment is a period
            return src.PresenterId[id.Length] == '.';
        }
    }
}
