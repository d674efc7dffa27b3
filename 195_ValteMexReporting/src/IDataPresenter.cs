using System;
using System.Web.UI;

namespace ValteMex.Reporting
{
    using ValteMex.Reporting.Models.Presentation;
    using ValteMex.Reporting.Models.Selection;
    /// <summary>
    /// The public C# interface can be used for external data transforms,
    /// NOTE: Sharing of data across applications requires that the transforms be 
    /// available in all sides of communication
    /// </summary>
    public interface IDataPresenterHelpURLProvider
    {
        string HelpURLFragment { get; }
        string HelpURL { get; set; }
    }

    /// <summary>
    /// A presenter is also a sub context, so its settings load and validate through Load and
    /// Validate.
    /// </summary>
    public interface IDataPresenter : IReportSubContext
    {
        /// <summary>
        /// Fields required for this provider to calculate its rexults
        /// </summary>
        FieldRef[] RequiredProperties { get; }
        /// <summary>
        /// Mimimum dimentions
        /// </summary>
        Tuple<Int32, Int32> MinimumDimentions { get; }
        /// <summary>
        /// Order in which this presenter should render itself in compared to other presenters
        /// </summary>
        Int32 RenderOrder { get; }
        
        /// <summary>
        /// Called before rendering; forEdit is true when the edit UI will also be rendered.
        /// </summary>
        void PreRenderInitialize(IRenderContext host, Boolean forEdit);
        /// <summary>
        /// Lets the presenter rewrite the text of the cell and add marks to it before any markup is
        /// written.
        /// </summary>
        void TransmuteAndAnnotate(IRenderCellContext host, PresentedText text, IDataPresenterValues values);
        /// <summary>
        /// Start and End render around the cell content, so output from Start is closed by End.
        /// </summary>
        void RenderCellStart(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values);
        void RenderCellEnd(IRenderCellContext host, HtmlTextWriter control, IDataPresenterValues values);

        /// <summary>
        /// Render @edit UI in control, including the control's parent container (e.g. the form).
        /// Return true if attempting to render, false otherwise.
        /// </summary>
        /// <param name="host">Context</param>
        /// <param name="control">Control to render to</param>
        /// <param name="prefix">Prefix to be used for input names, also <see cref="IReportContext.ReservePrefixes"/></param>
        /// <returns>True if @edit mode is supported and exists</returns>
        Boolean RenderEditUI(IRenderContext host, HtmlTextWriter control, String prefix);
    }
}
