/*
 * Accumulates help tip text together with the positions of the hyperlinks embedded in it, so each
 * link can be located in Text by offset and length.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValteMex.NTM.Client.Helpers
{
    internal class HelpTipItem
    {
        private StringBuilder strHelpTip = new StringBuilder(); // text to be displayed in HelpTip
        private List<HelptipLink> helpTipLinks = new List<HelptipLink>(); //possible hyperlinks

        public string Text
        {
            get
            {
                return strHelpTip.ToString();
            }
        }

        public void AddHelpTipLink(string url, string urlText)
        {
            if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(urlText))
            {
                // The link's start is the text length before its label is appended, so LinkStart
                // and LinkLength index the label inside Text. With an empty URL or label nothing
                // is appended, and the label is lost.
                helpTipLinks.Add(new HelptipLink(url, strHelpTip.Length, urlText.Length));
                strHelpTip.Append(urlText);
            }
        }

        public void AppendText(string text)
        {
            strHelpTip.Append(text);
        }

        public List<HelptipLink> GetHelpTipLinks()
        {
            // Returns the internal list itself, so callers see later additions.
            return helpTipLinks;
        }
    }

    internal class HelptipLink
    {
        private string strURL;
        private int nLinkStart;
        private int nLinkLength;

        public HelptipLink(string url, int linkStart, int linkLength)
        {
            this.strURL = url;
            this.nLinkLength = linkLength;
            this.nLinkStart = linkStart;
        }

        public string URL
        {
            get { return strURL; }
        }

        public int LinkStart
        {
            get { return nLinkStart; }
        }

        public int LinkLength
        {
            get { return nLinkLength; }
        }
    }
}
