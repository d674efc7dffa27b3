/*
 * Builds and caches each column's presenter instances, reports the fields those presenters need,
 * and steps through them cell by cell while rendering. Calls must run in order: LoadPresenterCache
 * (directly or through GetPresenterFields), then PrepareForRendering, then for each cell Start
 * followed by Next, Prev or Rewind. Both _presenterCache and _presenterStates are indexed by
 * column position in Config.Columns, and each column has a single ProcessorState that is reused,
 * so every Start overwrites the values of the previous cell.
 */
namespace ValteMex.Reporting.Impl.Tables;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using ValteMex.Reporting.Impl.Presentation;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;

public class DataTablePresenterProcessor
{
    public DataTablePresenterProcessor
        (DataTablePreProcessor preProcessor, IDataPresenterRepository presenterRepository)
    {
        _preProcessor = preProcessor;
        _presenterRepository = presenterRepository;
    }

    /// <summary>
    /// Entries with no presenter id are skipped, the summary-mode presenter is created directly,
    /// others come from the repository, and a factory returning null yields a NopPresenter; since
    /// this is an iterator, an unknown id only throws once enumerated.
    /// </summary>
    private IEnumerable<IDataPresenter> GetPresenterInstances(TableColumn col)
    {
        var list = col.Presenters ?? Enumerable.Empty<PresenterRef>();

        foreach (var pres in list)
        {
            if (pres == null || pres.PresenterId == null) continue;

            IDataPresenter inst;

            if (pres.PresenterId == SummaryModePresenter.PresenterId)
            {
                inst = new SummaryModePresenter(Enumerable.Empty<ContextValue>());
            }
            else
            {
                var presdef = _presenterRepository.GetRef(pres.PresenterId);
                if (presdef == null)
                {
                    throw new InvalidOperationException($"Data presenter {pres.PresenterId} not found.");
                }
                inst = presdef.Factory.NewInstance(_preProcessor.Source, col.Field, pres.Values) ?? new NopPresenter();
            }
            if (pres.Values != null) inst.Load(pres.Values);
            yield return inst;
        }
    }

    internal void LoadPresenterCache()
    {
        // Builds the cache only once; later calls keep the existing instances.
        if (_presenterCache != null) return;
        _presenterCache = new List<IDataPresenter[]>();
        foreach (var col in _preProcessor.Config.Columns ?? Enumerable.Empty<TableColumn>())
        {
            // OrderBy is stable, so presenters with equal masked RenderOrder keep their configured
            // order.
            _presenterCache.Add(GetPresenterInstances(col).OrderBy(x => x.RenderOrder & unchecked((int)0x8fff_ffff)).ToArray());
        }
    }

    internal IEnumerable<Field> GetPresenterFields(TableColumn col,  int ord)
    {
        LoadPresenterCache();
        foreach (var presenter in _presenterCache![ord])
        {
            var reqprop = presenter.RequiredProperties;
            if (reqprop != null)
            {
                foreach (var fieldstr in reqprop)
                {
                    var field = _preProcessor.GetFieldByString(fieldstr);
                    yield return field;
                }
            }
        }
    }

    public void InitializeForRendering(IRenderContext host)
    {
        LoadPresenterCache();
        foreach (var presenter in _presenterCache!.Where(x => x != null).SelectMany(x => x))
        {
            // for a report table, it doesn't make sense to use a GroupContextAnchor, so pass @false @asGroup param.
            presenter.PreRenderInitialize(host, false);
        }
    }

    public void PrepareForRendering(DataTableRequester requester)
    {

        if (_presenterCache == null)
        {
            throw new InvalidOperationException("LoadPresenterCache must be called first, directly or via GetPresenterFields");
        }
        // Runs the query first if needed, because GetAuxField_Y resolves columns of the loaded
        // table.
        if (requester.Table == null) requester.DoQuery();

        _presenterStates = _presenterCache.Select(((o, i) => 
            new ProcessorState {presenters = _presenterCache[i], ord = -1}
        )).ToArray();

        foreach (var ps in _presenterStates)
        {
            // RowOrdinals[p] holds, for presenter p, the table column index of each of its
            // required properties, or null when it requires none.
            ps.RowOrdinals = ps.presenters.Select(x =>
                x.RequiredProperties?.Select(y => y).Select(requester.GetAuxField_Y).ToArray()
            ).ToArray();
        }
    }

    /// <summary>
    /// Handed to presenters as their view of the current cell; RowOrdinals and itemArray turn a
    /// required-value index into a value from the current row.
    /// </summary>
    public class ProcessorState : IDataPresenterValues
    {
        public int ord;
        public IDataPresenter[] presenters;
        public object? OriginalValue { get; set; }
        public object? TransformedValue { get; set; }
        public int? ServerOriginID { get; set; }

        /// <summary>
        /// Reports zero when the current presenter has no column mapping.
        /// </summary>
        public int RequredValueCount => currentRowOrdinals?.Length ?? 0;

        public int[][] RowOrdinals;
        public int[] currentRowOrdinals;
        public object[] itemArray;

        /// <summary>
        /// Out-of-range indexes give null; otherwise the index maps to a row column, e.g. with
        /// currentRowOrdinals [4, 7], GetRequiredValue(1) returns itemArray[7].
        /// </summary>
        public object GetRequiredValue(int ord)
        {
            if (ord < 0 || ord >= currentRowOrdinals.Length) return null;

            var colnum = currentRowOrdinals[ord];
            return itemArray[colnum];
        }
    }

    /// <summary>
    /// Returns null for a column without presenters, otherwise resets the cursor to -1 so the first
    /// Next yields presenter 0, and points the mapping at presenter 0 in the meantime.
    /// </summary>
    internal IDataPresenterValues Start(int column, object? originalValue, object? transformedValue, object?[] RowValues, int? rowServerIdentity)
    {
        _current = _presenterStates[column];
        if (_current.presenters.Length == 0) return null;

        _current.ord = -1;
        _current.itemArray = RowValues;
        _current.OriginalValue = originalValue;
        _current.TransformedValue = transformedValue;
        _current.currentRowOrdinals = _current.RowOrdinals[0];
        _current.ServerOriginID = rowServerIdentity;
        return _current;
    }
    /// <summary>
    /// Past the last presenter it returns null, leaving ord at the presenter count; e.g. with two
    /// presenters, Next gives 0, then 1, then null.
    /// </summary>
    internal IDataPresenter Next()
    {
        _current.ord++;
        if (_current.ord >= _current.presenters.Length) return null;
        _current.currentRowOrdinals = _current.RowOrdinals[_current.ord];
        return _current.presenters[_current.ord];
    }
    internal IDataPresenter Prev()
    {
        // At the first presenter or before it nothing is returned, so Prev after a single Next
        // gives null.
        if (_current.ord <= 0) return null;
        _current.ord--;
        _current.currentRowOrdinals = _current.RowOrdinals[_current.ord];
        return _current.presenters[_current.ord];
    }
    /// <summary>
    /// Resets the cursor for another pass over the same cell and reports whether there is anything
    /// to walk.
    /// </summary>
    internal bool Rewind()
    {
        _current.ord = -1;
        if (_current.presenters.Length == 0) return false;
        return true;
    }

    private ProcessorState[] _presenterStates;
    private List<IDataPresenter[]> _presenterCache;




    private readonly DataTablePreProcessor _preProcessor;
    private readonly IDataPresenterRepository _presenterRepository;
    private ProcessorState _current;
}
