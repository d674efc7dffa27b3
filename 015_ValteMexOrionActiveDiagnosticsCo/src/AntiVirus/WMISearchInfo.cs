/*
 * Queries a Security Center WMI namespace for AntivirusProduct instances and turns those whose
 * displayName starts with a configured prefix into ProgramInfo items. Instances come only from
 * GetForSecurityCenter or GetForSecurityCenter2, which fix the namespace path and query; OwnType
 * combines both for logs. For each match the prefix is stored as SearchString, and the
 * productState value is rendered as text by ConvertProductState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;

namespace ValteMex.Orion.ActiveDiagnostics.Core.AntiVirus
{
    internal class WMISearchInfo : BaseSearchInfo
    {
        #region Fields

        /// <summary>
        /// Shared list reference; it is null until SetFilterStringList is called, and
        /// IsAntiVirusProduct enumerates it during RunSearch.
        /// </summary>
        private List<string> filterStringList;
        #endregion

        /// <summary>
        /// Private so that WmiPath and WmiQuery are set only through the two factory methods.
        /// </summary>
        private WMISearchInfo()
        {
        }
        #region Public Properties

        public override string OwnType
        {
            get
            {
                // Example: the SecurityCenter2 instance reports "WMI query \root\SecurityCenter2
                // with SELECT * FROM AntivirusProduct".
                return string.Format("WMI query {0} with {1}", this.WmiPath, this.WmiQuery);
            }
        }

        #endregion

        #region Properties

        private string WmiPath { get; set; }

        private string WmiQuery { get; set; }
        #endregion
        #region Public Methods and Operators
        /// <summary>
        /// Both factories use the same query and differ only in the namespace path.
        /// </summary>
        public static WMISearchInfo GetForSecurityCenter()
        {
            return new WMISearchInfo
            {
                WmiPath = @"\root\SecurityCenter",
                WmiQuery = "SELECT * FROM AntivirusProduct",
            };
        }

        public static WMISearchInfo GetForSecurityCenter2()
        {
            return new WMISearchInfo
                       {
                           WmiPath = @"\root\SecurityCenter2", 
                           WmiQuery = "SELECT * FROM AntivirusProduct",  
                       };
        }

        public override void SetFilterStringList(List<string> inList)
        {
            filterStringList = inList;
        }

        /// <summary>
        /// Returns the list whenever the query yields instances, even when none matched a prefix,
        /// so an empty list is possible. Returns null when the query yields no instances or when
        /// anything inside the try throws; callers treat both cases as not found.
        /// </summary>
        public override List<ProgramInfo> RunSearch()
        {
            var installedAntiVirusProducts = new List<ProgramInfo>();
            try
            {
                using (var av_searcher = new ManagementObjectSearcher(this.WmiPath, this.WmiQuery))
                using (var av_collection = av_searcher.Get())
                {
                    if (av_collection != null && av_collection.Count > 0)
                    {
                        foreach (var avInfo in av_collection)
                        {
                            // A missing or null displayName throws here, which ends the whole
                            // search with null instead of skipping just this instance.
                            var displayname = avInfo["displayName"].ToString();
                            string filterString;
                            if (!this.IsAntiVirusProduct(displayname, out filterString))
                            {
                                continue;
                            }

                            var p = new ProgramInfo { DisplayName = displayname, SearchString = filterString };

                            // A bad or missing productState only leaves State unset; the product
                            // is still added.
                            try
                            {
                                p.State = ConvertProductState(avInfo["productState"].ToString());
                            }
                            catch (Exception ex)
                            {
                                AntiVirusProductDiagnosticSuite.Log.InfoFormat("Antivirus {0} cannot get productState. {1}", this.OwnType, ex);
                            }

                            installedAntiVirusProducts.Add(p);
                        }

                        return installedAntiVirusProducts;
                    }
                }
            }
            catch (Exception ex)
            {
                // no need to log stack for "all" the info instances - 2 eventlogs
                AntiVirusProductDiagnosticSuite.Log.ErrorFormat("Antivirus {0} Process queries failed. {1}", this.OwnType, ex);
                return null;
            }

            return null;
        }

        // http://www.freevbcode.com/ShowCode.asp?ID=10573
        // http://www.vbforums.com/archive/index.php/t-562148.html
        private static string ConvertProductState(string oriState)
        {
            // A null input gives "Unknown State", and text that does not parse as an int is
            // returned unchanged.
            if (oriState == null)
            {
                return "Unknown State";
            }
            int intState;
            if (!int.TryParse(oriState, out intState))
            {
                return oriState;
            }

            // Splits the value into bits 16–23, 8–15 and 0–7, and higher bits are ignored.
            // Example: 266240 is 0x041000, which gives firstByte 0x04, secondByte 0x10 and
            // thirdByte 0x00.
            var firstByte = (intState & 0xFF0000) >> 16;
            var secondByte = (intState & 0xFF00) >> 8;
            var thirdByte = (intState & 0xFF);

            // provider state: the first byte
            var firstSb = new StringBuilder();
            // Each set bit of the first byte appends its own label, so several can appear
            // together; for example 0x06 yields "Autoupdate_Settings; Antivirus; ". Bit 0x80
            // appends nothing.
            if ((firstByte & 0x01) >= 1)
            {
                // hardecoded value
                firstSb.Append("Firewall; ");
            }

            if ((firstByte & 0x02) >= 1)
            {
                firstSb.Append("Autoupdate_Settings; ");
            }

            if ((firstByte & 0x04) >= 1)
            {
                firstSb.Append("Antivirus; ");
            }

            if ((firstByte & 0x08) >= 1)
            {
                firstSb.Append("Antispyware; ");
            }

            if ((firstByte & 0x10) >= 1)
            {
                firstSb.Append("Internet_Settings; ");
            }

            if ((firstByte & 0x20) >= 1)
            {
                firstSb.Append("User_Account_Control; ");
            }

            // Service is note one of the firewall, antivirus, and anti-spyware services for Windows and might not be monitored by Security Center.
            if ((firstByte & 0x40) >= 1)
            {
                firstSb.Append("Service; ");
            }

            // "Unknown; " is added only when no bit is set, so a first byte of exactly 0x80 leaves
            // the provider text empty.
            if (firstByte == 0)
            {
                firstSb.Append("Unknown; ");
            }

            // Running state: the second byte
            var secondString = (secondByte == 0x10) ? "Running; " : "Unknown; ";

            // Signature database state: the third byte
            // Computer might not automatically receive updates
            var thirdString = (thirdByte == 0) ? "Up-to-date; " : "Out-of-date; ";
            AntiVirusProductDiagnosticSuite.Log.DebugFormat("state: {0}; firstByte: {1}; firstString: {2}; secondByte: {3}; secondSring: {4}; thirdByte: {5}; thirdString: {6}", intState, firstByte, firstSb, secondByte, secondString, thirdByte, thirdString);
            // For 266240 this returns "PROVIDER: Antivirus; MODE: Running; STATUS: Up-to-date; ".
            // Mode is "Running; " only when the second byte is exactly 0x10, and status is
            // "Up-to-date; " only when the third byte is zero.
            return string.Format("PROVIDER: {0}MODE: {1}STATUS: {2}", firstSb, secondString, thirdString);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true with the first prefix in list order that the name starts with, or false
        /// with null when none fits.
        /// </summary>
        private bool IsAntiVirusProduct(string productName, out string filterString)
        {
            foreach (var s in filterStringList)
            {
                if (productName.StartsWith(s))
                {
                    filterString = s;
                    return true;
                }
            }

            filterString = null;
            return false;
        }

        #endregion
    }
}
