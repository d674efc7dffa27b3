/*
 * Implements the presenter and sub-context contracts with members that do nothing: the properties
 * return null or 0, RenderEditUI returns false, Validate returns null, and every render, load and
 * reset call returns without touching its arguments.
 */
using System.Collections.Generic;
using System.Web.UI;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Presentation
{
    internal class NopPresenter: IDataPresenter, IReportSubContext
    {
        /// <summary>
        /// No required properties and no minimum dimensions are declared, and callers get null
        /// rather than empty values.
        /// </summary>
        public FieldRef[] RequiredProperties { get { return null;} }
        public System.Tuple<int, int> MinimumDimentions { get { return null; } }

        public int RenderOrder { get { return 0; } }

        public void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values)
        {
        }

        public void PreRenderInitialize(IRenderContext host, bool forEdit)
        {
        }

        public void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
        {
        }

        public void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values)
        {
        }

        public bool RenderEditUI(IRenderContext host, HtmlTextWriter control, string prefix)
        {
            return false;
        }

        public void Reset()
        {
        }

        public void Load(IEnumerable<ContextValue> values)
        {
        }

        public IEnumerable<KeyValuePair<string, string>> Validate()
        {
            return null;
        }
    }
}
