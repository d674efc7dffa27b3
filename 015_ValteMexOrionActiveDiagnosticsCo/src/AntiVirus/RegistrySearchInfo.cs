/*
 * Finds antivirus products among the installed programs that SqlServerHelper.GetInstalledPrograms
 * reads, keeping those whose display name starts with one of the caller's prefixes. The 32-bit
 * registry view is searched first, and the 64-bit view only when the first yields nothing.
 * Matching prefixes are written into each product's SearchString as a side effect of the filter
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Core.AntiVirus
{
    internal class RegistrySearchInfo : BaseSearchInfo
    {
        #region Fields

        /// <summary>
        /// Shared list reference from SetFilterStringList; it is null until that call and must be
        /// set before RunSearch.
        /// </summary>
        private List<string> filterStringList;
        #endregion

        #region Public Properties

        public override string OwnType
        {
            get { return "Registry query"; }
        }
        #endregion

        #region Public Methods and Operators

        public override void SetFilterStringList(List<string> inList)
        {
            filterStringList = inList;
        }

        public override List<ProgramInfo> RunSearch()
        {
            try
            {
                // Lambda function uses closure :(
                Func<ProgramInfo, bool> testP = p => filterStringList.Any(s =>
                {
                    // date time check is ignored
                    bool isMatch = p.DisplayName.StartsWith(s);
                    // Any stops at the first prefix that matches, so SearchString gets the first
                    // fitting prefix in list order. The Win32_Service Caption match later depends
                    // on that value.
                    if (isMatch)
                    {
                        p.SearchString = s;
                    }

                    return isMatch;
                });

                List<ProgramInfo> installedAntiVirusProducts = SqlServerHelper.GetInstalledPrograms(Microsoft.Win32.RegistryView.Registry32, testP);

                if (installedAntiVirusProducts.Count == 0)
                {
                    // Searching in 64bit registry if not found in 32bit or running on 32 bit system.
                    installedAntiVirusProducts = SqlServerHelper.GetInstalledPrograms(Microsoft.Win32.RegistryView.Registry64, testP);
                }

                // Returns null, never an empty list, when neither view matched or when any step
                // threw; callers treat null as not found.
                if (installedAntiVirusProducts.Count > 0) 
                {
                    return installedAntiVirusProducts;
                }
            }
            catch (Exception ex)
            {
                // no need to log stack for "all" the info instances - 2 eventlogs
                AntiVirusProductDiagnosticSuite.Log.ErrorFormat("Antivirus {0} Process queries failed. {1}", OwnType, ex);
                return null;
            }

            return null;
        }
        #endregion
    }
}
