using System.Diagnostics.CodeAnalysis;
using System;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Schema element represents a schema defined identity in schema model.
    /// </summary>
    public interface ISchemaElement
    {
        /// <summary>
        /// Gets the unique idenity of a schema element. The identity is unique within the entire problem domain, in the namespace
        /// and within schema model.
        /// </summary>
        /// <remarks>
        /// Identity is unique qualifier that is created by concatentating the name of an element and a parent's name, recursively.
        /// In the simplest case giving a property k in an entity type t produces a concatenation of t.k, this concatenation is
        /// recusively performed until an entity type is concatenated with a namespace.
        /// </remarks>
        string Identity { get; }

        /// <summary>
        /// Returns a fully qualified name, including the associated namespace
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Each schema element has a name, methods identities are explictly named, while identity may or may 
        /// not correspond with name, name is unqualified, for namespaces the name is equal to the full name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Schema elements may have a visible user name, a display name is metadata on a element
        /// that is used when designers require a name that can be rendered to users of those elements
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Schema elements may have a optional descriptiion
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Schema element reference to it's parent, used for uniquely identifying schema elements
        /// </summary>
        ISchemaElement Parent { get; }

        /// <summary>
        /// Line number within schema file where this schema element is defined
        /// </summary>
        int LineNumber { get; }

        /// <summary>
        /// Position on the line this schema element is defined
        /// </summary>
        int LinePosition { get; }

        /// <summary>
        /// SourceFile
        /// </summary>
        string SourceFile { get; }
    }

    /// <summary>
    /// Read-only list of schema elements in insertion order, with a 0 based indexer.
    /// </summary>
    public interface ISchemaElementList<out TInternal> : System.Collections.Generic.IEnumerable<TInternal>
        where TInternal : ISchemaElement
    {
        /// <summary>
        /// Number of elements
        /// </summary>
        int Count { get; }
        
        /// <summary>
        /// Indexor that returns the element based on position it has been stored/added
        /// </summary>
        /// <param name="index">0 based index of the element ( in the order that they were added )
        /// </param>
        /// <returns>The element found at that position</returns>
        TInternal this[int index] { get; }
    }

    /// <summary>
    /// Represents a keyed lookup of schema elements
    /// </summary>
    public interface ISchemaElementLookup<out T> : IMap<string, T>, 
                                                   System.Collections.Generic.IEnumerable<T> where T : ISchemaElement
    {
        /// <summary>
        /// default lookup by ordinal, used for internal loops
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers")]
        T this[int index] { get; }

        /// <summary>
        /// Performs an action on each element
        /// </summary>
        /// <param name="action">Action to be performed on each </param>
        void ForEach(Action<T> action);
    }

    /// <summary>
    /// Lookup that can be changed; keys are strings, matching the IMap key type.
    /// </summary>
    public interface ISchemaElementDictionary<T> : ISchemaElementLookup<T> where T : ISchemaElement
    {
        /// <summary>
        /// Adds an element to this dictionary
        /// </summary>
        /// <param name="item">Element to add</param>
        void Add(T item);

        /// <summary>
        /// Tries to retrieve a keyed value
        /// </summary>
        bool TryGetValue(string key, out T value);

        /// <summary>
        /// Removes an element keyed by the specified key
        /// </summary>
        bool Remove(string key);
    }
}
