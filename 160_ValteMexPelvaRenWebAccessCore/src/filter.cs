using System;
using System.Collections.Generic;

namespace ValteMex.PelvaRen.WebAccess.Core {
    /// <summary>
    /// A saved event filter: a row of Filter with its FilterItem rows; FID 0 marks an unsaved filter.
    /// </summary>
    [Serializable]
    public class filter {
        public UInt32 FID;
        public string Name;
        public bool PublicShared, Custom;
        public string CustomSQL, EventGridSettings;
        public UInt32 DefaultETID;
        public List<filter_item> items;

        public filter() {
            this.FID = 0;
            this.Name = String.Empty;
            this.CustomSQL = String.Empty;
            this.EventGridSettings = String.Empty;
            this.items = new List<filter_item>();
        }
    }
}
