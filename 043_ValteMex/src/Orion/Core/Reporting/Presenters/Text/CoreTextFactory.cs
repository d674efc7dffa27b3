/*
 * Builds text presenters for a report field from the presenter definition given to Init, so Init
 * must run before NewInstance. NewInstance compares the definition's id with four known ids and
 * checks the field's declared data type. It returns null when the type does not fit, the field has
 * no type information, or the id is not one of the four. Only the percentage bar presenter uses
 * the caller's config override; the other three get the definition's own config.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Orion.Core.Reporting.Extensions;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting.Presenters.Text
{
    internal class CoreTextFactory : IDataPresenterFactory
    {
        /// <summary>
        /// Null until Init is called; NewInstance reads it on every call without a null check.
        /// </summary>
        private DataPresenter _presenter;

        public void Init(DataPresenter presenter)
        {
            _presenter = presenter;
        }

        public IDataPresenter NewInstance(DataSource source, Field field, IEnumerable<ContextValue> configOverride)
        {
            if(source == null) throw new ArgumentNullException("source");
            if(field == null) throw new ArgumentNullException("field");

            // Numeric format, data unit and percentage bar accept only INT32, FLOAT and DOUBLE
            // fields, so an integer field of another width gets no presenter.
            if (_presenter.IsPresenterId("orion.core.text.numericformat"))
            {
                if (field.DataTypeInfo == null) return null;
                if (field.DataTypeInfo.DeclType != DataDeclarationType.INT32 &&
                    field.DataTypeInfo.DeclType != DataDeclarationType.FLOAT &&
                    field.DataTypeInfo.DeclType != DataDeclarationType.DOUBLE
                    ) return null;
                return new NumericFormat(_presenter.Config);
            }
            
            if (_presenter.IsPresenterId("orion.core.text.dataunit"))
            {
                if (field.DataTypeInfo == null) return null;
                if (field.DataTypeInfo.DeclType != DataDeclarationType.INT32 &&
                    field.DataTypeInfo.DeclType != DataDeclarationType.FLOAT &&
                    field.DataTypeInfo.DeclType != DataDeclarationType.DOUBLE
                    ) return null;
                // The measurement repository comes from ReportingRepository, whose GetInstance
                // throws ArgumentException if that repository was never registered.
                return new DataUnitPresenter(_presenter.Config, ReportingRepository.GetInstance<IDataMeasurementRepository>());
            }

            if (_presenter.IsPresenterId("orion.core.text.percentagebar"))
            {
                if (field.DataTypeInfo == null) return null;
                if (field.DataTypeInfo.DeclType != DataDeclarationType.INT32 &&
                    field.DataTypeInfo.DeclType != DataDeclarationType.FLOAT &&
                    field.DataTypeInfo.DeclType != DataDeclarationType.DOUBLE
                    ) return null;
                // Override values are appended after the definition's config into one array, and a
                // null override counts as empty. For example, two base values and one override
                // give three values.
                return new PercentageBarPresenter(_presenter.Config.Concat(configOverride ?? Enumerable.Empty<ContextValue>()).ToArray());
            }

            if (_presenter.IsPresenterId("orion.core.text.datetimeformat"))
            {
                if (field.DataTypeInfo == null) return null;
                // Date and time formatting is offered only for DATETIME fields.
                if (field.DataTypeInfo.DeclType != DataDeclarationType.DATETIME) return null;
                return new DateTimeFormat(_presenter.Config);
            }

            // An unknown presenter id yields null, so callers must handle a missing presenter.
            return null;
        }
    }


}
