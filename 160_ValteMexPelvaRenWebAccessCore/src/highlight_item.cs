using System;

namespace ValteMex.PelvaRen.WebAccess.Core {
    /// <summary>
    /// One highlight rule: text (or regular expression) to match in a field and the format to show it in.
    /// </summary>
    [Serializable]
    public class highlight_item {
        public UInt32 HIID, ETID, EFID;
        public string StringMatch;
        public bool RegEx, IgnoreCase;
        public string fxFont, fxSize;
        public bool fxBold, fxItalic, fxUnderline;
        public string fxForeColor, fxBackColor;
        public bool WholeRow, Enabled;

        public highlight_item() {
            this.StringMatch = String.Empty;
            this.fxForeColor = String.Empty;
            this.fxBackColor = String.Empty;
        }
    }
}
