namespace ValteMex.Administration.Utils.Xml
{
    using global::System;
    using global::System.Linq;

    /// <summary>
    /// Helper tool for situations when xPaths needs to be splitted or combined.
    /// </summary>
    public class XPathTool : IXPathTool
    {
        /// <summary>
        /// Returns parent xPath
        /// </summary>
        /// <example>
        /// Example : 
        /// /foo/bar/test ---> /foo/bar
        /// </example>
        /// <param name="xPath">string xPath</param>
        /// <returns>Returns parent xPath</returns>
        public string GetParent(string xPath)
        {
            // Empty segments are dropped, so "/a//b/" is treated as /a/b.
            var parsedXPath = xPath.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries).ToArray();

            // Example: /foo/bar/test gives /foo/bar; a single segment or an empty path gives "/".
            return "/" + string.Join("/", parsedXPath.Take(parsedXPath.Length - 1).ToArray());
        }

        public string GetChild(string xPath)
        {
            // Trailing separators are skipped: "/a/b/" gives "b"; throws when there is no
            // non-empty segment.
            return xPath.Split('/').Last(p => !string.IsNullOrEmpty(p));
        }

        public string Combine(string parent, string child)
        {
            if (string.IsNullOrEmpty(parent) || string.IsNullOrEmpty(child))
            {
                return parent + child;
            }

            bool parentHasSeparator = parent.Last() == '/';
            bool childHasSeparator = child.First() == '/';

            // Exactly one side has a separator, so plain concatenation yields a single slash.
            if (parentHasSeparator ^ childHasSeparator)
            {
                return parent + child;
            }

            if (parentHasSeparator && childHasSeparator)
            {
                // Both sides have one: "/a/" and "/b" give "/a/b".
                return parent + child.Substring(1);
            }

            // Neither side has one: "a" and "b" give "a/b".
            return parent + '/' + child;
        }
    }
}
