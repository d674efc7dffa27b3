/*
 * Holds the schema types of one entity space, keyed through a SchemaElementDictionary, and maps
 * them to and from an "entities" XML element. During parsing, the base class hands each attribute
 * and child element to HandleAttribute and HandleElement. A "space" attribute sets the space. Each
 * "entity" or "relationship" child is parsed, stored here and also appended to the matching list
 * on the parser context. Resolve handles the stored types before the container itself, and
 * serialization writes the space attribute followed by every type in stored order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents information used to generate a store schema.
    /// </summary>
    public class EntityContainer : SchemaElement, IEnumerable<SchemaType>
    {
        private EntitySpace _space;
        private SchemaElementDictionary<SchemaType> _types;

        /// <summary>
        /// The parameterless constructor leaves _space at the enum's default value until a "space"
        /// attribute or the Space setter assigns it.
        /// </summary>
        internal EntityContainer() : base(null)
        {
            this._types = new SchemaElementDictionary<SchemaType>();
        }

        public EntityContainer(EntitySpace space) : this()
        {
            this._space = space;
        }

        /// <summary>
        /// Looks the type up by the key the dictionary stores it under and returns false when
        /// nothing is stored for fqName.
        /// </summary>
        public bool FindType(string fqName, out SchemaType type)
        {
            return _types.TryGetValue(fqName, out type);
        }

        #region XmlElementName capabilities
        public override string XmlElementName
        {
            get { return "entities"; }
        }

        protected override bool HandleAttribute(ParserContext parserContext)
        {
            // Base attributes take precedence, so "space" is only checked when the base class
            // declines the attribute.
            if (base.HandleAttribute(parserContext))
            {
                return true;
            }
            if (CanHandleAttribute(parserContext.Reader, "space"))
            {
                HandleSpaceAttribute(parserContext);
                return true;
            }

            return false;
        }

        protected override bool HandleElement(ParserContext parserContext)
        {
            if (base.HandleElement(parserContext))
            {
                return true;
            }
            // Any other element name returns false, which leaves the element to the base parser's
            // handling.
            if (CanHandleElement(parserContext.Reader, "entity"))
            {
                HandleEntityElement(parserContext);
                return true;
            }
            else if (CanHandleElement(parserContext.Reader, "relationship"))
            {
                HandleRelationShipElement(parserContext);
                return true;
            }
            
            return false;
        }

        private void HandleEntityElement(ParserContext parserContext)
        {
            // The new type gets this container as its owner before parsing. It is added only after
            // Parse returns, so a Parse that throws changes neither collection.
            EntityType e = new EntityType(this);
            e.Parse(parserContext);

            _types.Add(e);
            parserContext.Entities.Add(e);
        }

        private void HandleRelationShipElement(ParserContext parserContext)
        {
            Relationship r = new Relationship(this);
            r.Parse(parserContext);

            _types.Add(r);
            parserContext.Relationships.Add(r);
        }

        private void HandleSpaceAttribute(ParserContext parserContext)
        {
            string val = parserContext.Reader.Value;
            try
            {
                // Enum.Parse is case-sensitive here and also accepts numeric text. On null, empty
                // or unknown text it throws; the error is then recorded on the parser context and
                // _space keeps its previous value.
                this._space = (EntitySpace)Enum.Parse(typeof(EntitySpace), val);
            }
            catch (Exception)
            {
                parserContext.AddError(ErrorCode.InvalidEntitySpace, SchemaErrorSeverity.Error, Errors.InvalidEntitySpace());
            }
        }
        #endregion

        public void AddType(SchemaType type)
        {
            // A null type is rejected before it reaches the dictionary.
            ExceptionHelper.CheckNotNull("type", type);
            _types.Add(type);
        }

        public SchemaType this[int index]
        {
            get
            {
                return _types[index];
            }
        }

        internal override void Resolve(ResolveContext context)
        {
            // Every contained type is resolved before base.Resolve runs for the container.
            foreach (SchemaType type in this)
            {
                type.Resolve(context);
            }
            base.Resolve(context);
        }

        #region IEnumerable<SchemaType>
        /// <summary>
        /// Gets the number of types defined in the schema.
        /// </summary>
        public int Count
        {
            get { return _types.Count; }
        }

        public IEnumerator<SchemaType> GetEnumerator()
        {
            return _types.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion 

        public EntitySpace Space
        {
            get { return this._space; }
            set { this._space = value; }
        }

        protected override void SerializeStartElementAttributes(XmlWriter writer)
        {
            // The space is written by its enum name, which HandleSpaceAttribute reads back with
            // Enum.Parse.
            writer.WriteAttributeString("space", _space.ToString());
        }

        protected override void SerializeContent(XmlWriter writer)
        {
            foreach (SchemaType type in this)
                type.Serialize(writer);
        }
    }
}
