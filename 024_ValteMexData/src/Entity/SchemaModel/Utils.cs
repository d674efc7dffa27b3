/*
 * Helpers for splitting qualified type names and for parsing, joining and combining
 * comma-separated feature lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal static class Utils
    {
        private static readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

        /// <summary>
        /// Splits at the last dot, so "A.B.C" gives ns "A.B" and typename "C", and "Foo" gives an
        /// empty ns and "Foo". A leading dot, as in ".Foo", gives an empty ns and "Foo".
        /// </summary>
        public static void SplitType(string name, out string ns, out string typename)
        {
            var splitPrefix = name.LastIndexOf('.');
            if (splitPrefix >= 0)
            {
                ns = name.Substring(0, splitPrefix);
                typename = name.Substring(splitPrefix + 1, name.Length - (splitPrefix + 1));
            }
            else
            {
                ns = string.Empty;
                typename = name;
            }
        }

        public static IEnumerable<string> SplitFeatures(string features)
        {
            // RemoveEmptyEntries drops only truly empty pieces, and trimming runs afterwards. For
            // example "a, ,b" yields "a", "" and "b", and a null or empty input yields no entries.
            return string.IsNullOrEmpty(features)
                ? Array.Empty<string>()
                : features.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim());
        }

        public static string JoinFeatures(IEnumerable<string> features)
        {
            // Each entry is trimmed before joining, so " a" and "b " become "a,b", and a null list
            // gives an empty string.
            return features == null ? string.Empty : string.Join(",", features.Select(f => f.Trim()));
        }

        /// <summary>
        /// Combines the two sets, with "Never" in either set winning. An empty child set inherits
        /// the parent set, and an empty parent set accepts the child set. A child set must be a
        /// subset of the parent set: parent {a,b} with child {a} gives {a}, while child {c} logs a
        /// warning and gives {"Never"}. Comparisons are exact and case-sensitive.
        /// </summary>
        public static IEnumerable<string> SelectFeatures(IEnumerable<string> parentFeatures, IEnumerable<string> childFeatures, string featureContextForLogging)
        {
          var parent = (parentFeatures?.ToArray() ?? Array.Empty<string>());
          var child = (childFeatures?.ToArray() ?? Array.Empty<string>());

          if (child.Contains("Never") || parent.Contains("Never"))
            return new[] {"Never"};

          if (!child.Any())
            return parent;

          if (!parent.Any())
            return child;

          if (child.Except(parent).Any())
          {
            _log.WarnFormat("Detected conflict in feature sets ({0}). Child features ({1}) must be subset of parent features ({2})!", featureContextForLogging, string.Join(",", child), string.Join(",", parent));
            return new[] {"Never"};
          }

          return child;
        }
    }
}
