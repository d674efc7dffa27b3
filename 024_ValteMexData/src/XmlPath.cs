/*
 * Parses and represents a slash-separated path that alternates entity segments with property or
 * navigation-property segments. XmlPath.Parse splits the text on '/'. ParsePath turns parts at
 * even positions into XmlPathEntity objects and parts at odd positions into XmlPathProperty ('@'
 * prefix) or XmlPathNavigationProperty ('#' prefix) objects, throwing InvalidOperationException
 * with the offending text on syntax errors. Each segment keeps its bracketed attributes in a
 * dictionary on XmlPathSegment, which drives both ToString, printing the same bracket syntax, and
 * the order-insensitive attribute comparison in Equals and GetHashCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data
{
    /// <summary>
    /// Ordered sequence of segments; equality and the hash depend on the segments and on their
    /// order.
    /// </summary>
    public class XmlPath
    {
        /// <summary>
        /// Same sequence that Segments returns; the constructor stores the reference, so a lazy
        /// sequence is re-enumerated at each use.
        /// </summary>
        public IEnumerable<XmlPathSegment> segments;

        public XmlPath (IEnumerable<XmlPathSegment> segments)
        {
            ArgumentCheck.NotNull(segments, "segments");
            this.segments = segments;
        }

        /// <summary>
        /// Rejects null or empty text through ArgumentCheck, then parses into a list right away, so
        /// every syntax error surfaces here rather than during enumeration.
        /// </summary>
        public static XmlPath Parse (string path)
        {
            ArgumentCheck.NotNullOrEmpty(path, "path");

            return new XmlPath (ParsePath (path));
        }

        public IEnumerable<XmlPathSegment> Segments
        {
            get
            {
                return segments;
            }
        }

        public override string ToString ()
        {
			// Joins each segment's own text with '/', e.g. "Orders[EntityType=Order]/@Total".
			return string.Join("/",segments.Select (s => s.ToString ()).ToArray ());
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is XmlPath))
                return false;

            XmlPath other = obj as XmlPath;

            // Count() enumerates both sequences before the pairwise walk, so a length difference
            // is rejected without comparing any segments.
            if (this.segments.Count() != other.segments.Count())
                return false;

            using (IEnumerator<XmlPathSegment> thisEnumerator = this.segments.GetEnumerator(),
                otherEnumerator = other.segments.GetEnumerator())
            {
                //  All the entries equal?
                while (thisEnumerator.MoveNext() && otherEnumerator.MoveNext())
                {
                    // Segment Equals checks the type, name and attributes; the first mismatch ends
                    // the comparison.
                    if (!thisEnumerator.Current.Equals(otherEnumerator .Current))
                        return false;
                }

                return true;
            }
        }

        public override int GetHashCode()
        {
            // Order-sensitive combination (hash*23 + next), consistent with the ordered comparison
            // in Equals; swapping two segments normally changes the hash.
            int hash = 17;

            foreach (var segment in segments)
                hash = hash * 23 + segment.GetHashCode();

            return hash;
        }

        static List<XmlPathSegment> ParsePath (string xmlPath)
        {
            var result = new List<XmlPathSegment>();

            string[] parts = xmlPath.Split ('/');
            // Set after an '@' property, which must be the last part; any later part throws.
            bool anotherSegmentFound = false;
            // Position of the current part: even positions hold entities, and odd positions hold
            // '@' properties or '#' navigation properties.
            int elementIndex = 0;

            foreach (var p in parts)
            {
                if (anotherSegmentFound)
                {
                    throw new InvalidOperationException (string.Format("Invalid path: Not expecting another segment after a property - [{0}]",
                        p));
                }

                if (elementIndex % 2 == 0)
                {
                    // An empty part, such as one from "A[EntityType=X]//@B" or a trailing '/', has
                    // no first character, so p[0] throws IndexOutOfRangeException instead of one
                    // of the path errors.
                    if (p[0] == '@')
                    {
                        throw new InvalidOperationException (string.Format("Invalid path: Not expecting a property at this position - [{0}]",
                            p));
                    }

                    //  Entity segment
                    int bracketIdx = -1;
                    int closingBracketIdx = -1;
                    // An entity part must carry a non-empty bracket section; the first '[' and the
                    // first ']' mark it, and any text after ']' is ignored.
                    if ((bracketIdx = p.IndexOf('[')) == -1)
                    {
                        throw new InvalidOperationException (string.Format("Invalid path: entity part should include attributes, missing '[' - [{0}]", p));
                    }
                    if ((closingBracketIdx = p.IndexOf(']')) == -1)
                    {
                        throw new InvalidOperationException (string.Format("Invalid path: entity part should include attributes, missing ']' - [{0}]", p));
                    }
                    if (closingBracketIdx == bracketIdx + 1)
                    {
                        throw new InvalidOperationException (string.Format("Invalid path: entity part should include attributes, attributes empty - [{0}]", p));
                    }

                    string type = null;
                    bool isdynamic = false;

                    // Text between the brackets, e.g. "EntityType=Order,IsDynamic=true" from
                    // "Orders[EntityType=Order,IsDynamic=true]".
                    string typestring = p.Substring (bracketIdx + 1, closingBracketIdx - bracketIdx - 1);

                    foreach (string kvpString in typestring.Split(','))
                    {
                        int separatorIdx = kvpString.IndexOf ('=');
                        if (separatorIdx == -1)
                        {
                            throw new InvalidOperationException (string.Format("Invalid path: missing attribute name in entity attribute {0}", kvpString));
                        }

                        // Only leading spaces of the key are trimmed, so "a, IsDynamic=true" still
                        // matches; the value is kept verbatim, spaces included. Keys compare
                        // case-insensitively.
                        var key = kvpString.Substring (0, separatorIdx).TrimStart ();
                        var value = kvpString.Substring (separatorIdx + 1);
                        if (key.Equals (XmlPathEntity.EntityTypeKey, StringComparison.OrdinalIgnoreCase))
                        {
                            type = value;
                        }
                        else if (key.Equals (XmlPathEntity.IsDynamicKey, StringComparison.OrdinalIgnoreCase))
                        {
                            // bool.Parse accepts "true" or "false" in any letter case and throws
                            // FormatException for anything else.
                            isdynamic = bool.Parse (value);
                        }
                        else
                        {
                            throw new InvalidOperationException (string.Format("Invalid path: unknown entity attribute {0}", key));
                        }
                    }

                    // EntityType is mandatory; IsDynamic on its own is not enough.
                    if (type == null)
                    {
                        throw new InvalidOperationException (string.Format("Invalid path: missing EntityType attribute for entity {0}", p.Substring (0, bracketIdx)));
                    }

                    // The entity name is the text before '['.
                    var entitySeg = new XmlPathEntity (p.Substring (0, bracketIdx),
                        type);
                    // Only true is stored, so IsDynamic=false leaves no attribute and compares
                    // equal to leaving the attribute out.
                    if (isdynamic)
                        entitySeg.IsDynamic = isdynamic;

                    result.Add (entitySeg);
                }
                else
                {
                    // An odd position accepts only the '@' (property) or '#' (navigation property)
                    // prefix.
                    if (p[0] != '@' && p[0] != '#')
                    {
                        throw new InvalidOperationException (string.Format("Invalid path: Expecting a property at this position - [{0}]",
                            p));
                    }

                    //  property segment
                    if (p[0] == '@')
                    {
                        string defaultValue = null;
                        string type = null;

                        //  check whether the property is typed
                        int bracketIdx = -1;
                        int closingBracketIdx = -1;

                        string name;

                        // Unlike an entity, a property may leave out the bracket section; when the
                        // section is present it must be non-empty.
                        if ((bracketIdx = p.IndexOf('[')) != -1)
                        {
                            if ((closingBracketIdx = p.IndexOf(']')) == -1)
                            {
                                throw new InvalidOperationException (string.Format("Invalid path: property part should include the type, missing ']' - [{0}]", p));
                            }
                            if (closingBracketIdx == bracketIdx + 1)
                            {
                                throw new InvalidOperationException (string.Format("Invalid path: property part should include type, type empty - [{0}]", p));
                            }

                            string attrString = p.Substring (bracketIdx + 1, closingBracketIdx - bracketIdx - 1);
                            foreach (var s in attrString.Split(','))
                            {
                                int separatorIdx = s.IndexOf ('=');
                                if (separatorIdx == -1)
                                {
                                    throw new InvalidOperationException (string.Format("Invalid path: missing attribute name in property attribute {0}", s));
                                }

                                var key = s.Substring (0, separatorIdx).TrimStart ();
                                var value = s.Substring (separatorIdx + 1);

                                if (key.Equals (XmlPathProperty.PropertyTypeKey, StringComparison.OrdinalIgnoreCase))
                                {
                                    type = value;
                                }
                                else if (key.Equals (XmlPathProperty.DefaultValueKey, StringComparison.OrdinalIgnoreCase))
                                {
                                    defaultValue = value;
                                }
                                else
                                {
                                    throw new InvalidOperationException (string.Format("Invalid path: unknown property attribute {0}", key));
                                }
                            }

                            // The name is the text between '@' and '[', e.g. "Total" from
                            // "@Total[PropertyType=decimal]".
                            name = p.Substring (1, bracketIdx - 1);
                        }
                        else
                        {
                            name = p.Substring (1);
                        }

                        XmlPathProperty propSeg = new XmlPathProperty (name);
                        // Empty values such as "PropertyType=" are dropped, so no attribute is
                        // stored for them.
                        if (!string.IsNullOrEmpty (type))
                            propSeg.PropertyType = type;
                        if (!string.IsNullOrEmpty (defaultValue))
                            propSeg.DefaultValue = defaultValue;

                        result.Add (propSeg);

                        // A plain property ends the path; any part after it is rejected.
                        anotherSegmentFound = true;
                    }
                    else
                    {
                        // A '#' segment keeps everything after the prefix as its name, including
                        // any bracket text.
                        var navProp = new XmlPathNavigationProperty (p.Substring (1));

                        result.Add (navProp);
                    }
                }

                elementIndex++;
            }

            // Each part adds one segment, so an odd total means the path ended on an entity. For
            // example, "A[EntityType=X]" alone gives 1 and throws, while "A[EntityType=X]/#B"
            // gives 2 and passes.
            if (result.Count % 2 != 0)
            {
                throw new InvalidOperationException (string.Format("Invalid path: The path does not finish with a property - [{0}]",
                    xmlPath));
            }

            return result;
        }
    }

    /// <summary>
    /// Kind that each segment reports through ElementType.
    /// </summary>
    public enum XmlPathSegmentType
    {
        Entity,
        Property,
        NavigationProperty
    }

    /// <summary>
    /// Common base for segments: a name plus a dictionary of attributes that subclasses fill
    /// through typed properties.
    /// </summary>
    public abstract class XmlPathSegment
    {
        /// <summary>
        /// Keys are the attribute names used in the path text; values are strings, or true for
        /// IsDynamic.
        /// </summary>
        protected Dictionary<string,object> Attributes = new Dictionary<string,object>();

        public abstract XmlPathSegmentType ElementType
        {
            get;
        }

        public string Name
        {
            get;
            protected set;
        }

        /// <summary>
        /// Renders the attributes as "[k=v,k2=v2]", or as nothing when there are none; the pairs
        /// follow the dictionary's enumeration order.
        /// </summary>
        protected string AttributesToString()
        {
            if (Attributes.Count == 0)
            {
                return string.Empty;
            }

            var strBldr = new StringBuilder();
            strBldr.Append ("[");

            foreach (var kvp in Attributes)
            {
                // A length above 1 means at least one pair already follows the '[', so a comma
                // separator is needed.
                if (strBldr.Length > 1)
                {
                    strBldr.Append (",");
                }
                strBldr.AppendFormat ("{0}={1}", kvp.Key, kvp.Value);
            }

            strBldr.Append ("]");

            return strBldr.ToString ();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            //  We do not support comparison with different derived classes
            if (GetType () != obj.GetType ())
                return false;

            // After the exact-type check above, this cast always succeeds.
            XmlPathSegment other = obj as XmlPathSegment;

            if (ElementType != other.ElementType)
                return false;

            // Names compare ordinally and case-sensitively, unlike attribute keys in the parser.
            if (this.Name != other.Name)
                return false;

            //  All the attributes equal?
            if (this.Attributes.Count != other.Attributes.Count)
                return false;

            foreach (var thisAttribute in this.Attributes)
            {
                object otherValue;
                if (!other.Attributes.TryGetValue (thisAttribute.Key,
                        out otherValue))
                {
                    return false;
                }

                // Values compare with their own Equals, so the string "True" and the bool true are
                // not equal.
                if (!thisAttribute.Value.Equals (otherValue))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Attribute terms are added rather than chained, so the result does not depend on
            // dictionary order, matching the order-insensitive Equals. Name must be non-null here.
            int hash = 37;

            hash = hash * 61 + ElementType.GetHashCode();
            hash = hash * 61 + Name.GetHashCode();

            foreach (var attr in Attributes)
            {
                hash += attr.Key.GetHashCode() * 61 + attr.Value.GetHashCode();
            }

            return hash;
        }
    }

    /// <summary>
    /// Entity segment: always carries EntityType and optionally the IsDynamic flag.
    /// </summary>
    public class XmlPathEntity : XmlPathSegment
    {
        /// <summary>
        /// Attribute keys shared by the parser and ToString, so printed paths parse back to the
        /// same keys.
        /// </summary>
        internal const string EntityTypeKey = "EntityType"; 
        internal const string IsDynamicKey = "IsDynamic";

        public override XmlPathSegmentType ElementType
        {
            get
            {
                return XmlPathSegmentType.Entity;
            }
        }

        public string EntityType
        {
            get
            {
                return (string)Attributes [EntityTypeKey];
            }
            private set
            {
                Attributes [EntityTypeKey] = value;
            }
        }

        public bool IsDynamic
        {
            get
            {
                // The presence of the key is the flag; the stored value is never read.
                return Attributes.ContainsKey (IsDynamicKey) ? true : false;
            }
            set
            {
                // False removes the key instead of storing false, so "not dynamic" and "never set"
                // compare equal.
                if (!value)
                {
                    Attributes.Remove (IsDynamicKey);
                }
                else
                {
                    Attributes [IsDynamicKey] = value;
                }
            }
        }

        public XmlPathEntity (string name, string entityType)
        {
            Name = name;
            EntityType = entityType;
        }

        /// <summary>
        /// Prints e.g. "Orders[EntityType=Order,IsDynamic=True]"; "True" is bool's own text, which
        /// bool.Parse reads back.
        /// </summary>
        public override string ToString ()
        {
            return string.Format ("{0}{1}", Name, AttributesToString ());
        }
    }

    /// <summary>
    /// Final '@' segment: a name with optional PropertyType and DefaultValue attributes.
    /// </summary>
    public class XmlPathProperty : XmlPathSegment
    {
        public override XmlPathSegmentType ElementType
        {
            get
            {
                return XmlPathSegmentType.Property;
            }
        }

        internal const string PropertyTypeKey = "PropertyType";
        public string PropertyType
        {
            get
            {
                // Reads the dictionary directly, so the getter throws KeyNotFoundException when no
                // PropertyType was set.
                return (string)Attributes [PropertyTypeKey];
            }
            set
            {
                Attributes [PropertyTypeKey] = value;
            }
        }

        internal const string DefaultValueKey = "DefaultValue";
        public string DefaultValue
        {
            get
            {
                // Unlike PropertyType, a missing DefaultValue yields null.
                object value = null;
                if (Attributes.TryGetValue (DefaultValueKey, out value))
                {
                    return (string)value;
                }
                return null;
            }
            set
            {
                // Null or empty clears the attribute, so "" and unset are treated alike.
                if (string.IsNullOrEmpty (value))
                {
                    Attributes.Remove (DefaultValueKey);
                }
                else
                {
                    Attributes [DefaultValueKey] = value;
                }
            }
        }

        /// <summary>
        /// ParsePath never sets this, and it takes no part in Equals, GetHashCode or ToString.
        /// </summary>
        public IProperty Property { get; set; }

        public XmlPathProperty (string name)
        {
            Name = name;
        }

        public override string ToString ()
        {
            // Prints e.g. "@Total[PropertyType=decimal]", the same form that ParsePath reads.
            return string.Format ("@{0}{1}", Name, AttributesToString ());
        }
    }

    /// <summary>
    /// '#' segment between entities; it has a name only and no attributes.
    /// </summary>
    public class XmlPathNavigationProperty : XmlPathSegment
    {
        public override XmlPathSegmentType ElementType
        {
            get
            {
                return XmlPathSegmentType.NavigationProperty;
            }
        }

        public XmlPathNavigationProperty (string name)
        {
            Name = name;
        }

        public override string ToString ()
        {
            // Prints the name after '#', matching what ParsePath stores.
            return string.Format ("#{0}", Name);
        }
    }
}
