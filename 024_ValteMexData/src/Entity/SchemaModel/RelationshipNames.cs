/*
 * Names the four built-in relationship base types and answers, ignoring case, whether a type name
 * is one of them. RelationshipEnd.Resolve compares BaseTypeName against these same constants to
 * choose default cardinalities.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Data.Entity.SchemaModel
{
    public static class RelationshipNames
    {
        //When adding a new relationship also add it to the _names HashSet below
        public const string Hosting = "System.Hosting";
        public const string Reference = "System.Reference";
        public const string Containment = "System.Containment";
        public const string Reliance = "System.Reliance";

        private static readonly HashSet<string> _names = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            Hosting,
            Reference,
            Containment,
            Reliance
        };

        public static bool Contains(string typename)
        {
            return _names.Contains(typename);
        }
    }
}
