using System.Collections.Generic;

namespace ValteMex.Reporting
{
    using ValteMex.Reporting.Models.Data;
    using ValteMex.Reporting.Models.Presentation;
    using ValteMex.Reporting.Models.Selection;

    /// <summary>
    /// The public C# interface can be used for external data transforms,
    /// NOTE: Sharing of data across applications requires that the transforms be 
    /// available in all sides of communication
    /// </summary>
    public interface IDataPresenterFactory
    {
        /// <summary>
        /// Init must run before NewInstance; configOverride values take the place of the stored
        /// presenter settings.
        /// </summary>
        void Init(DataPresenter presenter);
        IDataPresenter NewInstance(
            DataSource source,
            Field field,
            IEnumerable<ContextValue> configOverride);
    }
}
