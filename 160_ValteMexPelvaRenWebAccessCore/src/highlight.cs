using System;

namespace ValteMex.PelvaRen.WebAccess.Core {
    /// <summary>
    /// A user's highlight set (a Highlight row with its HighlightItem rows); HID 0 marks an unsaved one.
    /// </summary>
    [Serializable]
    public class highlight {
        public UInt32 HID;
        public bool PublicShared;
        public highlight_item[] items;

        public highlight() {
            this.HID = 0;
        }
    }
}
