/*
 * Holds one serializable user group record, an id and a name, both empty by default.
 */
using System;

namespace ValteMex.PelvaRen.WebAccess.Core {
    [Serializable]
    public class user_group {
        public UInt32 UGID;
        public string Name;

        public user_group() {
            this.UGID = 0;
            this.Name = String.Empty;
        }
    }
}
