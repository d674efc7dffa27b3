/*
 * Builds help tips from an XML file whose HelpTip elements each name a resource key and supply
 * positional parameters. GetHelpTips keeps the elements that pass every filter and looks up each
 * key in the resource manager. It fills the placeholders from Param elements, then splits the
 * formatted text into plain runs and anchor links on a HelpTipItem. Load and lookup failures are
 * logged; an unloaded file yields an empty list, and an element that cannot be resolved is
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using ValteMex.NTM.Data.Filters;
using System.Resources;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.Helpers
{
    internal static class HelpTipType
    {
        public static readonly string ToolSet = "ToolSet";
		public static readonly string Common = "Common";
        //general helptips should not have ToolSet attribute.
    }

    internal static class HelpTipAttributes
    {
        public static readonly string ToolSetInstalled = "ToolSetInstalled";
        public static readonly string Type = "Type";
    }

    internal static class HelpTipMembers
    {
        public static readonly string HELPTIP = "HelpTip";
        public static readonly string TEXT = "Text";
        public static readonly string PARAMS = "Params";
        public static readonly string PARAM = "Param";
    }

    internal class HelpTipBuilder : IHelpTipBuilder
    {
        private XElement rootElement;
        private ResourceManager _helpTipResourceManager;
        private Log _log = new Log();

        public HelpTipBuilder(string strHelpTipXMLFile)
        {
            // An empty name is only logged. The load below still runs, fails and is logged again,
            // which leaves rootElement null so that GetHelpTips returns an empty list.
            if(string.IsNullOrEmpty(strHelpTipXMLFile))
            {
                this._log.ErrorFormat("Failed to load helptip xml. Error details: Empty helptip filename");
            }

            try
            {
                rootElement = XElement.Load(strHelpTipXMLFile);
            }
            catch (System.Exception e)
            {
                this._log.ErrorFormat("Failed to load helptip xml. Error details: {0}", e.Message);
            }

            // The application resources are the default source for tip text keys. The setter below
            // can replace them but rejects null.
            this._helpTipResourceManager = Resources.ResourceManager;
        }

        public ResourceManager HelpTipResourceManager
        {
            get
            {
                return this._helpTipResourceManager;
            }
            set
            {
                if (value == null)
                {
                    var errorMessage = "Helptip Resource Manager cannot be null";

                    this._log.ErrorFormat(errorMessage);
                    throw new System.ArgumentNullException("HelptipResourceManager");
                }
                this._helpTipResourceManager = value;
            }
        }

        /// <summary>
        /// Returns list of HelpTip items satisfying FilterManager conditions
        /// </summary>
        public List<HelpTipItem> GetHelpTips(FiltersManager attrFM)
        {
            List<HelpTipItem> lst = new List<HelpTipItem>();
            if (rootElement == null)
                return lst;

            //get a list of HelpTip items fulfilling all attribute conditions specified by attrFM
            PopulateHelpTipList(lst, attrFM);
            return lst;
        }

        #region private methods

        private void PopulateHelpTipList(List<HelpTipItem> lstHelpTip, FiltersManager attrFM)
        {
            var helpTipRecords = rootElement.Elements(HelpTipMembers.HELPTIP).Select(el => el);

            foreach (var el in helpTipRecords)
            {
                // An element is kept only if every filter accepts it. Because the flag starts
                // false, a manager with no filters selects no element at all.
                bool bContains = false;

                foreach (var f in attrFM.GetFilters<XElement>())
                {
                    if (!f.FilterFunction(el))
                    {
                        bContains = false;
                        break;
                    }
                    bContains = true;
                }

                if (true == bContains)
                {
                    var helpTipItem = GetHelpTipItemFromXML(el);
                    if (null != helpTipItem)
                    {
                        lstHelpTip.Add(helpTipItem);
                    }
                }
            }
        }

        private XElement GetHelpTipLinkParam(XElement parentNode, int position)
        {
            // Returns the first Param at any depth whose lowercase position attribute equals the
            // argument, or null. A Param without that attribute makes the int cast throw.
            var paramNodes = parentNode.Descendants(HelpTipMembers.PARAM).Where((pn) => (int)pn.Attribute("position") == position);
            if (paramNodes.Any())
                return paramNodes.First();

            return null;
        }

        private string GetHelpTipTextFromXML(XElement elem)
        {
            // The Text element holds a resource key, not the text itself. A key missing from the
            // resources gives null, which the caller treats as no tip.
            string resourceKey = (string)elem.Element(HelpTipMembers.TEXT);
            string strLocalizedText = HelpTipResourceManager.GetString(resourceKey);
            return strLocalizedText;
        }

        private HelpTipItem GetHelpTipItemFromXML(XElement elem)
        {
            string strHelpTipFormat = GetHelpTipTextFromXML(elem);
            if (string.IsNullOrEmpty(strHelpTipFormat))
                return null;

            return GetHelpTipItemFromXML(strHelpTipFormat, elem);
        }

        private HelpTipItem GetHelpTipItemFromXML(string strHelpTipFormat, XElement elem)
        {
            HelpTipItem item = new HelpTipItem();

            // Each {n} occurrence is counted, not each distinct index. So "{0} or {0}" gives two
            // and requires Params at positions 0 and 1.
            Regex helpTipRegEx = new Regex(@"{([0-9]+?)}", RegexOptions.IgnoreCase);
            var count = helpTipRegEx.Matches(strHelpTipFormat).Count;

            List<string> values = new List<string>();
            for (int nPos = 0; nPos < count; nPos++)
            {
                // Only the first Param with a matching Position attribute is taken for each index.
                // For "See {0} for {1}" with Params at positions 0 and 1, the values are those two
                // texts. If position 1 is absent, only one value is collected and the count check
                // below rejects the tip.
                var parents = elem.Descendants(HelpTipMembers.PARAM).Where((pn) => (int)pn.Attribute("Position") == nPos);
                foreach (var el in parents)
                {
                    values.Add(el.Value);
                    break; // need only first param
                }
            }

            if (values.Count != count)
            {
                this._log.ErrorFormat("Failed to parse the resource string {0}.", strHelpTipFormat);
                return null;
            }

            string strHelpTip = string.Empty;

            try
            {
                // string.Format can still fail when a placeholder index exceeds the number of
                // values. For example, "{2}" counts as one placeholder, so only one value is
                // supplied for it.
                strHelpTip = string.Format(strHelpTipFormat, values.ToArray());
            }
            catch (FormatException ex)
            {
                this._log.ErrorFormat("Failed to format the helptip string {0}. Error details: {1}", strHelpTipFormat, ex.Message);
                return null;
            }
            

            int start = 0;
            string hrefStart = "<a href";
            string hrefEnd = "</a>";

            // go through the helptip text searching for any anchor patterns(<a href....</a>)
            // each time a pattern is found an item is added to HelpTipItem
            while (start < strHelpTip.Length)
            {
                int nHrefStartIndex = strHelpTip.IndexOf(hrefStart, start);
                // if nHrefStartIndex < 0 then the text contains no more hyperlinks
                if (nHrefStartIndex < 0)
                {
                    // add the remaining part of the string and return
                    item.AppendText(strHelpTip.Substring(start));
                    break;
                }

                // The end tag is searched from the anchor start. For "Go <a href='u'>here</a>
                // now", the run "Go " is appended, the anchor becomes a link over "here", and
                // parsing resumes at " now". An anchor without a closing tag ends parsing, which
                // drops the rest of the text.
                int nHrefEndIndex = strHelpTip.IndexOf(hrefEnd, nHrefStartIndex);
                // append text between hyperlinks to HelpTipItem
                item.AppendText(strHelpTip.Substring(start, nHrefStartIndex - start));

                // if nHrefEndIndex < 0 then the text contains an incorrect href link -> return
                if (nHrefEndIndex < 0)
                    break;

                string url = string.Empty;
                string text = string.Empty;

                var ahref = strHelpTip.Substring(nHrefStartIndex, (nHrefEndIndex - nHrefStartIndex) + hrefEnd.Length);

                ParseAhref(ahref, out url, out text);

                item.AddHelpTipLink(url, text);

                // continue parsing from the next character after href end anchor
                start = nHrefEndIndex + hrefEnd.Length;
            }

            return item;
        }

        private void ParseAhref(string ahref, out string url, out string linkText)
        {
            XElement xElementHRef = null;

            try
            {
                // The anchor must be well-formed XML; the link text is the concatenated text of
                // the element. On failure both outputs are empty and AddHelpTipLink ignores the
                // link, so its text disappears from the tip.
                xElementHRef = XElement.Parse(ahref);
                url = (string)xElementHRef.Attribute("href");
                linkText = (string)xElementHRef;
            }
            catch (XmlException e)
            {
                url = string.Empty;
                linkText = string.Empty;
                this._log.ErrorFormat("Failed to parse helptip xml. Error details: {0}", e.Message);
            }
            
        }
        #endregion
    }
}
