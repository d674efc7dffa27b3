/*
 * Represents a providers XML element that holds a collection of provider child elements. While
 * parsing, HandleElement first lets the base class handle each child, and for each provider child
 * it creates a ProviderElement with this element as its parent, parses it and adds it to a
 * dictionary created on first use. Count, the indexer and enumeration read the backing field
 * without creating it, so an element with no providers reports zero. Resolve and SerializeContent
 * pass the resolve context or the writer to each provider in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace ValteMex.Data.Entity.SchemaModel
{
    [DebuggerDisplay("Count: {Count}")]
    public class ProvidersElement : SchemaElement, IEnumerable<ProviderElement>
    {
        /// <summary>
        /// Stays null until Providers is first read, so Count, the indexer and GetEnumerator check
        /// for that instead of creating it.
        /// </summary>
        private SchemaElementDictionary<ProviderElement> _providers;

        public ProvidersElement()
            : base(null)
        {
        }

        public override string XmlElementName
        {
            get { return "providers"; }
        }

        public ProviderElement this[int index]
        {
            get
            {
                // With no providers the field may be null, so any index throws here before the
                // dictionary is reached; for example, this[0] on an empty element throws
                // ArgumentOutOfRangeException.
                if (Count == 0)
                    throw new ArgumentOutOfRangeException("index");

                return _providers[index];
            }
        }

        public int Count
        {
            get
            {
                if (_providers == null)
                    return 0;

                return _providers.Count;
            }
        }

        public SchemaElementDictionary<ProviderElement> Providers
        {
            get
            {
                if (_providers == null)
                    _providers = new SchemaElementDictionary<ProviderElement>();

                return _providers;
            }
        }

        protected override bool HandleElement(ParserContext context)
        {
            // The base class gets the first chance at each child element, and only if it declines
            // is the name compared with provider; returning false leaves any other element to the
            // caller.
            if (base.HandleElement(context))
                return true;
            if (CanHandleElement(context.Reader, "provider"))
            {
                HandleProviderElement(context);
                return true;
            }

            return false;
        }

        private void HandleProviderElement(ParserContext context)
        {
            // Parse runs before Add, so a Parse that throws leaves the dictionary unchanged.
            ProviderElement provider = new ProviderElement(this);
            provider.Parse(context);
            Providers.Add(provider);
        }

        internal override void Resolve(ResolveContext context)
        {
            // Resolve and serialization go through Providers, which creates the dictionary when
            // no provider was parsed or added.
            Providers.ForEach(provider => provider.Resolve(context));
        }

        #region IEnumerable<ProviderElement> Members

        public IEnumerator<ProviderElement> GetEnumerator()
        {
            if (Count > 0)
            {
                foreach (ProviderElement provider in _providers)
                {
                    yield return provider;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        protected override void SerializeContent(XmlWriter writer)
        {
            Providers.ForEach(provider => provider.Serialize(writer));
        }

        protected override void SerializeStartElementAttributes(XmlWriter writer)
        {
            // none
        }
    }
}
