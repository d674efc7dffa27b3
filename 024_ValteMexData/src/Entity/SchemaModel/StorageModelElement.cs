/*
 * Parses the storageModel schema element. Each child storage element becomes a StorageElement,
 * which is parsed, registered in the parser context's StorageEntities and kept in SchemaTypes.
 * Child elements go to the base SchemaElement handler first. On serialization the collected
 * elements are written back in the order they were parsed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using ValteMex.Logging;

namespace ValteMex.Data.Entity.SchemaModel
{
    public class StorageModelElement : SchemaElement
    {
        private readonly List<StorageElement> schemaTypes = new List<StorageElement>();

        public StorageModelElement()
            : base(null)
        {
        }

        public override string XmlElementName
        {
            get { return "storageModel"; }
        }

        public List<StorageElement> SchemaTypes
        {
            get { return schemaTypes; }
        }


        /// <summary>
        /// Base handling wins; only elements the base doesn't claim are checked for storage.
        /// </summary>
        protected override bool HandleElement(ParserContext context)
        {
            if (base.HandleElement(context))
            {
                return true;
            }

            if (IsStorage(context.Reader))
            {
                HandleStorageElement(context);
                return true;
            }
            return false;
        }

        private bool IsStorage(XmlReader reader)
        {
            // Matches only start-tag nodes whose local name is exactly storage, compared
            // case-sensitively.
            return reader.LocalName.Equals("storage", StringComparison.Ordinal) && reader.NodeType == XmlNodeType.Element;
        }

        private void HandleStorageElement(ParserContext context)
        {
            var type = new StorageElement(this);
            type.Parse(context);
            // A duplicate full name is reported as an error, and the element is still added below.
            if (context.StorageEntities.Contains(type.FullName))
            {
                context.AddError(ErrorCode.AlreadyDefined, SchemaErrorSeverity.Error, String.Format("Storage entity {0} already defined", type.FullName));
            }
            context.StorageEntities.Add(type);
            schemaTypes.Add(type);
        }

        internal override void Resolve(ResolveContext context)
        {
        }

        protected override void SerializeContent(XmlWriter writer)
        {
            schemaTypes.ForEach(type => type.Serialize(writer));
        }

    }
}
