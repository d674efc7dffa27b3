/*
 * Contract for building a list of help-tip items from a FiltersManager.
 */
using ValteMex.NTM.Data.Filters;
using System.Collections.Generic;

namespace ValteMex.NTM.Client.Helpers
{
    internal interface IHelpTipBuilder
    {
        List<HelpTipItem> GetHelpTips(FiltersManager attrFM);
    }
}
