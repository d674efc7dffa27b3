using System;
using System.Collections.Generic;

namespace ValteMex.Reporting
{
    using ValteMex.Reporting.Models.Presentation;

    /// <summary>
    /// [Internal] Reporting Infrastructure - Repository for DataPresenter objects. Allows to
    /// analyze and dissect Presenters into usable elements.
    /// </summary>
    [UseByCoreOnly]
    public interface IDataPresenterRepository
    {
        /// <summary>
        /// GetRef finds a presenter by id; Register adds one to the repository.
        /// </summary>
        IEnumerable<DataPresenter> Presenters { get; }
        DataPresenter GetRef(String id);
        void Register(DataPresenter item);
    }
}
