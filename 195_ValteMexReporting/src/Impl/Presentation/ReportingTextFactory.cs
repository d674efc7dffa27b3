/*
 * Creates the date summary presenter for a field, but only when the factory is bound to a
 * presenter with that presenter's id and the field's type is DateTime; in every other case it
 * returns null.
 */
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;
using System;
using System.Collections.Generic;

namespace ValteMex.Reporting.Impl.Presentation
{

    public class ReportingTextFactory : IDataPresenterFactory
    {
        private DataPresenter _presenter;

        /// <summary>
        /// Must be called before NewInstance, which reads the stored presenter's id and config.
        /// </summary>
        public void Init(DataPresenter presenter)
        {
            _presenter = presenter;
        }

        public IDataPresenter NewInstance(DataSource source, Field field, IEnumerable<ContextValue> configOverride)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (field == null)
                throw new ArgumentNullException("field");
            if (string.Equals(_presenter.PresenterId, SummaryModePresenter.PresenterId, StringComparison.OrdinalIgnoreCase))
            {
                // only date mode sumarization
                if (field.DataTypeInfo == null)
                {
                    return null;
                }
                if (field.DataTypeInfo.DataType != DataType.DateTime)
                {
                    return null;
                }
                // The bound presenter's config becomes the new presenter's defaults, and Load
                // searches these for the summarize mode.
                return new SummaryModePresenter(_presenter.Config);
            }

            return null;
        }
    }
}
