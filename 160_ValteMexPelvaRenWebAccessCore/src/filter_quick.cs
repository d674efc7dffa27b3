using System;
using System.Collections.Generic;

namespace ValteMex.PelvaRen.WebAccess.Core {
    /// <summary>
    /// Quick filter terms typed over the event grid: each names a field by its alias and a LIKE term.
    /// </summary>
    [Serializable]
    public class filter_quick {
        [Serializable]
        public class quick_item {
            public string fieldAlias, term;
        }

        public List<quick_item> items = new List<quick_item>();
    }
}
