/*
 * Works out which fields a table configuration needs fetched: those required by each column's data
 * transformer and those required by its presenters, merged without duplicates. Field metadata is
 * fetched through the query object and memoized by FieldRef; the presenter processor built here
 * calls back into GetFieldByString, so both paths share that cache.
 */
namespace ValteMex.Reporting.Impl.Tables;

using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Reporting.Impl.Data;
using ValteMex.Reporting.Impl.Presentation;
using ValteMex.Reporting.Impl.Selection;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;

public class DataTablePreProcessor
{
    public DataTablePreProcessor
    (DataSource source, IDataTableQuery fetcher, TableConfiguration config, IDataTransformRepository transforms, IDataPresenterRepository presenters)
    {
        _transforms = transforms;
        _config = config;
        _fetcher = fetcher;
        _fields = new Dictionary<FieldRef, Field>();
        _source = source;
        _presenterProcessor = new DataTablePresenterProcessor(this, presenters);
    }

    public IEnumerable<Field> GetFields()
    {
        var te = _config.Columns ?? Enumerable.Empty<TableColumn>();
        var dtf = te.SelectMany(GetDataTransformerFields);
        var pf = te.SelectMany((o, i) => PresenterProcessor.GetPresenterFields(o, i));
        // The result is deferred, so transformer lookups, presenter loading and field fetches
        // happen only when the caller enumerates it; FieldComparer decides which fields count as
        // duplicates.
        return dtf.Concat(pf).Distinct(_comparer);
    }

    private IEnumerable<Field> GetDataTransformerFields(TableColumn col)
    {
        if (col == null) return Enumerable.Empty<Field>();
        var transxid = col.TransformId;
        if (string.IsNullOrWhiteSpace(transxid)) return Enumerable.Empty<Field>();

        // Columns whose transformer is not compatible contribute no fields rather than raising an
        // error.
        if (!DataTableRequester.IsTransformerCompatible(col)) return Enumerable.Empty<Field>();
        var transx = _transforms.GetRef(transxid);
        if (transx == null)
        {
            // An unknown transformer id is an error, while an empty id simply means the column has
            // no transformer.
            throw new InvalidOperationException($"Data transformer {transxid} not found.");
        }

        var reqprop = transx.TransformProvider.GetRequiredProperties();
        if (reqprop == null || reqprop.Length == 0) return Enumerable.Empty<Field>();

        return reqprop.Select(GetFieldByString);
    }

    /// <summary>
    /// Returns the cached field when present, otherwise fetches metadata; a null result is not
    /// cached, so an unknown ref is queried again on every call.
    /// </summary>
    internal Field? GetFieldByString(FieldRef fieldRef)
    {
        if (_fields.TryGetValue(fieldRef, out var field))
        {
            return field;
        }
        field = _fetcher.GetMetaData((string)fieldRef);
        // Stored under the field's own RefID, so a later lookup hits the cache only when that
        // equals the ref that was requested.
        if (field != null) _fields.Add(field.RefID, field);
        return field;
    }

    private static readonly FieldComparer _comparer = new FieldComparer();

    public DataSource Source => _source;

    public TableConfiguration Config => _config;

    public DataTablePresenterProcessor PresenterProcessor => _presenterProcessor;

    private readonly IDataTransformRepository _transforms;
    private readonly IDataTableQuery _fetcher;
    private readonly Dictionary<FieldRef, Field> _fields;
    private readonly TableConfiguration _config;
    private readonly DataSource _source;
    private readonly DataTablePresenterProcessor _presenterProcessor;
}
