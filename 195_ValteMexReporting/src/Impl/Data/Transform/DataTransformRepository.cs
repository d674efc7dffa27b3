using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Reporting.Impl.Data.Transform
{
    /// <summary>
    /// Repository of transformers registered.
    /// </summary>
    [UseByCoreOnly]
    public class DataTransformRepository : IDataTransformRepository
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Ids are matched ignoring case, so ids differing only in case replace each other.
        /// </summary>
        private readonly Dictionary<string, DataTransformer> _store = new Dictionary<string, DataTransformer>(StringComparer.OrdinalIgnoreCase);
        private readonly object _gate = new object();

        private bool _isReadOnly;

        /// <summary>
        /// Whether the collection is read only to the consumer.
        /// </summary>
        /// <remarks>
        /// It is up to the caller to decide if it should freeze the collection after it initializes.
        /// </remarks>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Once read-only is set it cannot be cleared; setting true again is allowed.
            set
            {
                if (_isReadOnly && value == false)
                    throw new InvalidOperationException("Repository is read only.");
                _isReadOnly = value;
            }
        }

        /// <summary>
        /// Registers adding or replacing a DataTransformer.
        /// </summary>
        /// <param name="item">Item to add</param>
        public void Register(DataTransformer item)
        {
            if (_isReadOnly)
                throw new InvalidOperationException("Repository is read only.");

            DataTransformer newItem;

            // A transformer that fails to load is logged and dropped, so Register never throws for
            // a bad code base, only for read-only.
            try
            {
                newItem = Load(item);
            }
            catch (Exception ex)
            {
                _log.Error($"Exception experienced attempting to register transformer: '{item.TransformId}'", ex);
                return;
            }
            // A later registration with the same id replaces the earlier one. This write is
            // under _gate, like the reads.
            lock (_gate)
            {
                _store[newItem.TransformId] = newItem;
            }
        }

        /// <summary>
        /// Retrieve DataTransformer by id
        /// </summary>
        /// <param name="id">ID string</param>
        /// <returns></returns>
        public DataTransformer GetRef(string id)
        {
            lock (_gate)
            {
                DataTransformer value;
                return _store.TryGetValue(id, out value) ? value : null;
            }
        }

        /// <summary>
        /// List of DataTransformers 
        /// </summary>
        public IEnumerable<DataTransformer> Transformers
        {
            get
            {
                lock (_gate)
                {
                    // The lock covers taking a snapshot of the values, which is enumerated later.
                    return new List<DataTransformer>(_store.Values);
                }
            }
        }

        private static DataTransformer Load(DataTransformer item)
        {
            // load assembly and create transformer
            var pair = item.CodeBase.Split(',');
            // CodeBase must be exactly "type, assembly"; a comma inside either part makes the
            // split length wrong.
            if (pair.Length != 2)
                throw new NotSupportedException(
                    $"Data Transform Conversion type '{item.CodeBase}' must be in two part format: namespace.classname, assembly");

            Assembly asm;
            try
            {
                asm = Assembly.Load(pair[1].Trim());
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(
                    $"Assembly reference '{pair[1]}' for Data Transform Conversion type couldn't be loaded",
                    ex);
            }

            object provider;
            try
            {
                // CreateInstance needs a public parameterless constructor and returns null when
                // the type is not found, which the check below reports.
                provider = asm.CreateInstance(pair[0].Trim());
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(
                    $"Class reference '{pair[0]}' for Data Transform Conversion type couldn't be loaded",
                    ex);
            }

            var dtImplementer = provider as IDataTransformer;
            if (dtImplementer == null)
                throw new NotSupportedException($"Data Transform Converstion type '{item.CodeBase}' does not implement IDataTransformer");

            var newItem = new DataTransformer()
            {
                CodeBase = item.CodeBase,
                DisplayNameToken = item.DisplayNameToken,
                TransformId = item.TransformId,
                TransformProvider = dtImplementer,
                Config = new XElement(item.Config)
            };

            // Init runs on the new item, so the provider sees the copied config; Init exceptions
            // reach Register and are logged there.
            dtImplementer.Init(newItem);
            return newItem;
        }
    }
}
