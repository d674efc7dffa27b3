/*
 * Maintains an XML configuration of time-series table handlers and appends a TableHandler entry
 * for each newly seen table. Create builds the file path, and the constructor loads the existing
 * file and records which table names already have an entry for the expected assembly and type.
 * AddTable adds entries only for unseen names, and Commit writes the document back only when
 * something changed. If the file cannot be loaded, an empty TableHandlers document is used instead
 * and marked as changed, so Commit writes it even when no table was added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.TimeSeries;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ValteMex.Packaging.Core.PostActions.TimeSeries
{
    class MaintenanceManager: IMaintenanceManager
    {
        private static Log log = new Log();

        private readonly string _maintenanceFile;
        private const string TimeSeriesMaintenanceAssembly = "ValteMex.Orion.Core.Data.dll";
        private const string TimeSeriesMaintenanceType = "ValteMex.Data.DatabaseMaintenance.TimeSeriesTableHandler";

        /// <summary>
        /// Names are compared ignoring case, so tables that differ only in case share one entry.
        /// </summary>
        private readonly HashSet<string> _knownTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private const string TimeSeriesTableHandlers = "Packaging.TimeSeriesTableHandlers.handler";

        private readonly XDocument _configuration;

        /// <summary>
        /// Set when the in-memory document differs from the file; Commit saves only while it is
        /// set.
        /// </summary>
        private bool _dirty;

        private MaintenanceManager(string maintenanceFile)
        {
            _maintenanceFile = maintenanceFile;
            try
            {
                _configuration = LoadConfiguration(maintenanceFile, _knownTables);
                _dirty = false;
            }
            catch
            {
                // Any failure while loading ends up here, including a missing file, invalid XML,
                // or a matching entry without TimeSeriesTableName; names gathered before the
                // failure are cleared so that the set matches the empty document.
                _configuration = new XDocument(new XElement("TableHandlers"));
                _knownTables.Clear();
                _dirty = true;
            }
        }

        private static bool AttributeIs(XElement element, string attributeName, string attributeValue)
        {
            var attribute = element.Attribute(attributeName);
            return attribute != null && string.Equals(attribute.Value, attributeValue, StringComparison.OrdinalIgnoreCase);
        }

        private XDocument LoadConfiguration(string file, ISet<string> knownTables)
        {
            var result = XDocument.Load(file);
            // Only entries whose assembly and type both match the constants, ignoring case, count
            // as known; other handlers stay in the document and are saved back, but are not
            // tracked.
            foreach (var item in result.Root.Elements("TableHandler")
                .Where(x => AttributeIs(x, "assembly", TimeSeriesMaintenanceAssembly) && AttributeIs(x, "type", TimeSeriesMaintenanceType)))
            {
                knownTables.Add(item.Attribute("TimeSeriesTableName").Value);
            }
            return result;
        }

        public static MaintenanceManager Create(string maintenancePath)
        {
            // The configuration file always sits directly in the given maintenance folder under a
            // fixed name.
            return new MaintenanceManager(Path.Combine(maintenancePath, TimeSeriesTableHandlers));
        }

        public void AddTable(TimeSeriesTable table, PackageID packageId)
        {
            // HashSet.Add returns false for a known name, so each name gets at most one entry; the
            // name is recorded even when no handler is generated, so a later call for that name
            // with a handler is skipped.
            if (_knownTables.Add(table.Name))
            {
                if (table.TableHandler != null)
                {
                    GenerateHandler(table, packageId);
                }
                else
                {
                    log.Debug($"Not generating handler for {table.Name} table because tableHandler is not specified");
                }
            }
        }

        public void Commit()
        {
            if (_dirty)
            {
                // Save writes the whole document, so entries loaded from the file are kept
                // alongside the new ones.
                _configuration.Save(_maintenanceFile);
            }
        }

        private void GenerateHandler(TimeSeriesTable table, PackageID packageId)
        {
            log.Debug($"Generating handler for {table.Name} table");
            // Each comment is placed directly before its entry, so the file shows which package
            // introduced each table.
            _configuration.Root.Add(new XComment($" Table {table.Name} from package {packageId} "));
            _configuration.Root.Add(new XElement("TableHandler",
                new XAttribute("assembly", TimeSeriesMaintenanceAssembly),
                new XAttribute("type", TimeSeriesMaintenanceType),
                new XAttribute("TimeSeriesTableName", table.Name ?? ""),
                new XAttribute("TableElementType", table.TableHandler.TableElementType),
                new XAttribute("RetainIntervalDetailSetting", table.TableHandler.RetainIntervalDetailSetting),
                new XAttribute("RetainIntervalHourlySetting", table.TableHandler.RetainIntervalHourlySetting),
                new XAttribute("RetainIntervalDailySetting", table.TableHandler.RetainIntervalDailySetting)));
            _dirty = true;
        }

    }
}
