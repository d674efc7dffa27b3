using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ValteMex.Logging;
using ValteMex.Reporting.Models.Presentation;

namespace ValteMex.Reporting.Impl.Presentation
{
    /// <summary>
    /// Repository of the presenters registered, each with the factory its code base names.
    /// </summary>
    [UseByCoreOnly]
    public class DataPresenterRepository : IDataPresenterRepository
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Ids are matched ignoring case.
        /// </summary>
        private readonly Dictionary<string, DataPresenter> _store = new Dictionary<string, DataPresenter>(StringComparer.OrdinalIgnoreCase);
        private readonly object _gate = new object();

        private bool _isReadOnly;

        /// <summary>
        /// Whether the collection is read only to the consumer; once set it stays set.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly && value == false)
                    throw new InvalidOperationException("Repository is read only.");
                _isReadOnly = value;
            }
        }

        public IEnumerable<DataPresenter> Presenters
        {
            get
            {
                lock (_gate)
                    return _store.Values;
            }
        }

        public DataPresenter GetRef(string id)
        {
            lock (_gate)
                return _store.TryGetValue(id, out var value) ? value : null;
        }

        /// <summary>
        /// Adds or replaces a presenter; one whose factory fails to load is logged and dropped.
        /// </summary>
        public void Register(DataPresenter item)
        {
            if (_isReadOnly)
                throw new InvalidOperationException("Repository is read only.");

            DataPresenter newItem;
            try
            {
                newItem = Load(item);
            }
            catch (Exception ex)
            {
                _log.Error($"Exception experienced attempting to register presenter: '{item.PresenterId}'", ex);
                return;
            }
            lock (_gate)
                _store[newItem.PresenterId] = newItem;
        }

        private static DataPresenter Load(DataPresenter item)
        {
            // The code base is "AssemblyFilename#TypeString", for example "test.dll#test.TestPresenter".
            var pair = (item.CodeBase ?? string.Empty).Split('#');
            if (pair.Length != 2)
                throw new NotSupportedException(
                    $"Data presenter type '{item.CodeBase}' must be in two part format: assembly file#namespace.classname");

            Assembly asm;
            try
            {
                asm = Assembly.Load(Path.GetFileNameWithoutExtension(pair[0].Trim()));
            }
            catch (Exception ex)
            {
                throw new NotSupportedException($"Assembly '{pair[0]}' for data presenter type couldn't be loaded", ex);
            }

            var factory = asm.CreateInstance(pair[1].Trim()) as IDataPresenterFactory;
            if (factory == null)
                throw new NotSupportedException($"Data presenter type '{item.CodeBase}' does not implement IDataPresenterFactory");

            var newItem = new DataPresenter
            {
                PresenterId = item.PresenterId,
                DisplayNameToken = item.DisplayNameToken,
                CategoryToken = item.CategoryToken,
                CodeBase = item.CodeBase,
                Config = item.Config,
                Factory = factory
            };
            factory.Init(newItem);
            return newItem;
        }
    }
}
