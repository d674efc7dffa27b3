/*
 * Turns an Update.cfg XML file into initialized update objects. One service container holding the
 * connection is shared by every update it creates. Each Update element under the Updates root
 * yields one update, in document order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ValteMex.NTM.Common.UpdateScheme;
using ValteMex.NTM.Data.DataBaseUpdater.Updates;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.Data.DataBaseUpdater
{
    internal class UpdatesFactory
    {
        private readonly GenericServiceContainer container;

        public UpdatesFactory(ConnectionProviderBase connection)
        {
            container = new GenericServiceContainer();
            container.AddService(connection);
        }

        public List<IUpdate> CreateUpdatesFromCfg(string path)
        {
            if (!File.Exists(path))
                throw new ArgumentException("path");

            var updates = new List<IUpdate>();

            var doc = new XmlDocument();
            // External resources referenced by the file are not resolved.
            doc.XmlResolver = null;
            doc.Load(path);

            var updatesList = doc.SelectNodes("Updates/Update");
            if (updatesList == null || updatesList.Count == 0)
                return updates;

            foreach (XmlNode node in updatesList)
            {
                var update = GetUpdate(node.Attributes, path);
                updates.Add(update);
            }

            return updates;
        }

        private IUpdate GetUpdate(XmlAttributeCollection attributes, string path)
        {
            if (attributes == null || attributes["type"] == null || attributes["name"] == null)
                throw new ArgumentException("attributes");

            if (attributes["type"].Value.Equals("sql"))
            {
                // For sql, name is a script path relative to the cfg file's folder. For example,
                // Scripts/1.1/Update.cfg with name 01.sql gives Scripts/1.1/01.sql.
                var update = new SqlMapUpdate(Path.Combine(Path.GetDirectoryName(path), attributes["name"].Value));
                update.Initialize(container);
                return update;
            }
            // Type matching is case-sensitive, so SQL or Code falls through to
            // InvalidOperationException. Code names are looked up through NonSqlMapUpdateFactory.
            if (attributes["type"].Value.Equals("code"))
            {
                var update = NonSqlMapUpdateFactory.GetInstance().Create(attributes["name"].Value);
                update.Initialize(container);
                return update;
            }
            throw new InvalidOperationException("Unknown update type");
        }
    }
}
