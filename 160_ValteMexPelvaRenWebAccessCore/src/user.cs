/*
 * Holds one serializable user record, whose defaults are a refresh rate of 30, 50 rows per page,
 * and 11-size Arial.
 */
using System;

namespace ValteMex.PelvaRen.WebAccess.Core {
    [Serializable]
    public class user {
        public UInt32 UID;
        public string Name, Password;
        public UInt32 UGID;
        public string LastFID;
        /// <summary>
        /// Both default to positive values, so a new user gets a usable refresh interval and page
        /// size.
        /// </summary>
        public UInt32 RefreshRate, RowsPerPage;
        public bool URLSense;
        public string DefaultFont, DefaultSize;

        public user() {
            this.UID = 0;
            this.Name = String.Empty;
            this.Password = String.Empty;
            this.UGID = 0;
            this.LastFID = String.Empty;
            this.RefreshRate = 30;
            this.RowsPerPage = 50;
            this.URLSense = false;
            this.DefaultFont = "Arial";
            this.DefaultSize = "11";
        }
    }
}
