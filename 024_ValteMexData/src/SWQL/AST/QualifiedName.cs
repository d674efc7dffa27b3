/*
 * Represents a dotted name as a chain of links, each holding its last part in Name and everything
 * before it in Prefix. Components walks the chain from the outermost prefix down, FullName joins
 * those parts with dots once and caches the result, and equality compares the part sequences while
 * hashing uses the full name. Names built from several parts or over a prefix pass each part
 * through StringTable.Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// Represents a qualified name (e.g. a.b.c.)
    /// </summary>
    internal class QualifiedName : IQualifiedName
    {
        /// <summary>
        /// Filled by FullName on first use; it stays valid because Prefix and Name are only
        /// assigned during construction.
        /// </summary>
        private string _fullName;

        private static readonly QualifiedName empty = new QualifiedName(string.Empty);

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once MemberCanBeProtected.Global
        public IQualifiedName Prefix { get; private set; }

        public string Name { get; private set; }

        public string FullName
        {
            // For parts a, b and c this yields "a.b.c".
            get { return _fullName ?? (_fullName = string.Join(".", Components)); }
        }

        public  IEnumerable<string> Components
        {
            get
            {
                // Recurses through the prefix first, so parts come out outermost first, with this
                // link's Name last.
                var prefix = Prefix;
                if (prefix != null)
                {
                    foreach (var component in prefix.Components)
                    {
                        yield return component;
                    }
                }
                yield return Name;
            }
        }

        public int Levels
        {
            // Counts prefix links: a single name gives 0 and "a.b.c" gives 2.
            get { return Prefix == null ? 0 : Prefix.Levels + 1; }
        }

        public QualifiedName(IQualifiedName prefix, string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            Prefix = prefix;
            Name = StringTable.Get(name);
        }

        /// <summary>
        /// Makes a one-part name with no prefix; the name is stored as given, without
        /// StringTable.Get.
        /// </summary>
        public QualifiedName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            Name = name;
        }

        public QualifiedName(params string[] names)
        {
            if (names == null)
            {
                throw new ArgumentNullException("names");
            }
            if (names.Length == 0)
            {
                throw new ArgumentOutOfRangeException("names");
            }
            BuildQualifiedName(names);
        }

        public QualifiedName(IEnumerable<string> names)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            if (!names.Any())
            {
                throw new ArgumentOutOfRangeException("names");
            }
            BuildQualifiedName(names);
        }

        private void BuildQualifiedName(IEnumerable<string> names)
        {
            // Each part after the first turns the previous part into a new link over the prefix
            // built so far; for a, b, c this ends with Prefix "a.b" and Name "c".
            QualifiedName prefix = null;
            string name = null;
            bool isFirst = true;
            foreach (var n in names)
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    prefix = new QualifiedName(prefix, name);
                }
                name = StringTable.Get(n);
            }
            Prefix = prefix;
            Name = name;
        }

        public static QualifiedName ParseName(string name)
        {
            // Null, empty or whitespace-only text throws; otherwise every dot starts a new part,
            // so "a..b" yields an empty middle part.
            if(string.IsNullOrWhiteSpace(name))
            {
                throw new InvalidArgumentException(nameof(name));
            }
            return new QualifiedName(name.Split('.'));
        }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once UnusedMember.Global
        internal static QualifiedName Empty => empty;
        /// <summary>
        /// Prints the full name
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return FullName;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var qualifiedName = obj as QualifiedName;

            if (qualifiedName == null)
            {
                return false;
            }

            // Two names are equal when their parts match in order, however each chain was built.
            return qualifiedName.Components.SequenceEqual(Components);
        }

        public override int GetHashCode()
        {
            return this.FullName.GetHashCode();
        }

    }

}
