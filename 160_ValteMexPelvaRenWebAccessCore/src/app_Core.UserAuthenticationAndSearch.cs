/*
 * Handles user listing and sign-in, and paging search and quick filtering over event rows. Sign-in
 * runs either against the local User table (AuthUser) or against a directory server over LDAP
 * (ADAuthenticate), which reads its connection settings and on first success creates a matching
 * local user. Most public methods first check bInitialized and report problems through PushError
 * rather than throwing. They signal the outcome by return value: uint methods return 0 for success
 * and 1 for failure, and bool methods return true or false. FindNext and FindPrevious build the
 * event query with GetEventSQL and turn the matched row index into a page index.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.DirectoryServices;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Web;

namespace ValteMex.PelvaRen.WebAccess.Core
{
    public partial class app_Core
    {
        /// <summary>
        /// Fills DTBL with every row of the User table and returns 0; returns 1 if the core is not
        /// initialized, the query fails or the table is empty.
        /// </summary>
        public uint GetUsers(ref DataTable DTBL)
        {
            uint functionReturnValue;
            DataTable dtbl;

            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                functionReturnValue = 1u;
                return functionReturnValue;
            }

            dtbl = new DataTable();
            try
            {
                dbSystem.Exec("SELECT UID, UGID, Name, Password, LastFID, RefreshRate, RowsPerPage, URLSense, DefaultFont, DefaultSize FROM [User]", ref dtbl, null);
            }
            catch (app_exception ex_GetUsers)
            {
                PushError(ex_GetUsers);
                // DTBL is not assigned on this path, so the caller's table stays as it was; only
                // the empty-result path below clears it.
                dtbl = null;
                functionReturnValue = 1u;
                return functionReturnValue;
            }

            if (dtbl.Rows.Count == 0)
            {
                PushError(new app_exception(50u, "No users found.", app_exception.errSeverity.Warning));
                dtbl = null;
                DTBL = null;
                functionReturnValue = 1u;
                return functionReturnValue;
            }

            DTBL = dtbl;
            functionReturnValue = 0u;

            return functionReturnValue;
        }

        public bool AuthUser(string strUsername, string strPasswordHash, ref uint UID)
        {
            bool functionReturnValue;
            DataTable dtblUser;

            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                functionReturnValue = false;
                return functionReturnValue;
            }

            dtblUser = new DataTable();
            // lower() on both sides makes the name match case-insensitive, so "Admin" and "admin"
            // find the same row.
            const string strSQL = " SELECT UID, Name, Password " +
                                  " FROM [User] " +
                                  " WHERE lower(Name) = lower(@Name)";

            Dictionary<string, string> parameters = new Dictionary<string, string> { { "@Name", strUsername } };
            try
            {
                dbSystem.Exec(strSQL, ref dtblUser, parameters);
            }
            catch (app_exception ex_AuthUser)
            {
                PushError(ex_AuthUser);
                dtblUser = null;
                functionReturnValue = false;
                return functionReturnValue;
            }

            // Zero rows and more than one row both fail with the same message. This means
            // duplicate names that differ only by case can never sign in.
            if (dtblUser.Rows.Count != 1)
            {
                PushError(new app_exception(51u, "Authentication Failed.  Incorrect user name or password.", app_exception.errSeverity.Warning));
                dtblUser = null;
                functionReturnValue = false;
                return functionReturnValue;
            }

            string strColumnType = "string";
            // Compares the supplied hash with the Password column (index 2) as a string, using
            // binary comparison because the last argument is false; strColumnType tells SafeCast
            // which type to produce.
            if (Operators.ConditionalCompareObjectEqual(strPasswordHash, SafeCast(RuntimeHelpers.GetObjectValue(dtblUser.Rows[0][2]), dtblUser.Rows[0].IsNull(2), ref strColumnType), false))
            {
                // The type hint must change before the second SafeCast call, because the UID
                // column (index 0) is read as an unsigned integer.
                strColumnType = "uint32";
                UID = Conversions.ToUInteger(SafeCast(RuntimeHelpers.GetObjectValue(dtblUser.Rows[0][0]), dtblUser.Rows[0].IsNull(0), ref strColumnType));
                dtblUser = null;
                SWEventLogging.WriteEntryAndLogToFile("Login for user '" + strUsername + "' successful.", EventLogEntryType.Information);
                functionReturnValue = true;
            }
            else
            {
                PushError(new app_exception(51u, "Authentication Failed.  Incorrect user name or password.", app_exception.errSeverity.Warning));
                dtblUser = null;
                functionReturnValue = false;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Checks the credentials by binding to the directory, optionally requires membership in a
        /// configured group, and maps the user to a local UID. A user with no local record is
        /// created here and must sign in again.
        /// </summary>
        public bool ADAuthenticate(string strUsername, string strPasswordHash, ref uint UID)
        {
            bool functionReturnValue;
            string ADurl = "";
            string AD_AuthType = "";
            string AD_Groups = "";
            AuthenticationTypes TypeOfAuth;
            bool isValidUser = false;

            ReadSetting("AD_URL", ref ADurl, "");
            ReadSetting("AD_AuthType", ref AD_AuthType, "Secure");
            ReadSetting("AD_Groups", ref AD_Groups, "");

            TypeOfAuth = DirectoryAuthType(AD_AuthType);

            // With no configured server, the first DNS suffix found is used and saved. Later calls
            // therefore skip discovery, unless the saved value was empty.
            if (ADurl.Trim() == "")
            {
                ADurl = Strings.Trim(GetADURL());
                WriteSetting("AD_URL", ADurl);
            }

            DirectoryEntry de = new DirectoryEntry("LDAP://" + ADurl + "", strUsername, strPasswordHash, TypeOfAuth);

            DirectorySearcher dsearch = new DirectorySearcher(de);

            if (AD_Groups.Trim() != "")
            {
                // Only the part after a backslash is searched: "DOMAIN\jdoe" becomes "jdoe". A
                // name with no backslash gives IndexOf -1, so Substring(0) keeps the whole name.
                dsearch.Filter = "(sAMAccountName=" + LdapFilterEscape(strUsername.Substring(strUsername.IndexOf('\\') + 1)) + ")";
                dsearch.PropertiesToLoad.Add("memberOf");
            }

            try
            {
                // With no group restriction the found result is ignored. FindOne serves only to
                // force the bind, and bad credentials throw into the catch below.
                if (AD_Groups.Trim() == "")
                {
                    dsearch.FindOne();
                }
                else
                {
                    SearchResult result = dsearch.FindOne();
                    string s;
                    string i;
                    string l;
                    // If FindOne returns no match, result is null and the exception lands in the
                    // catch, which reports a failed authentication.
                    int cnt = result.Properties["memberOf"].Count - 1;

                    for (int j = 0; j <= cnt; j++)
                    {
                        s = Convert.ToString(result.Properties["memberOf"][j]);
                        // Pulls the first RDN value out of a DN. For
                        // "CN=Admins,OU=Groups,DC=corp", i is 2 and l is 9, so the substring is
                        // s.Substring(3, 6), which gives "Admins".
                        i = Convert.ToString(s.IndexOf("=", 1));
                        l = Convert.ToString(s.IndexOf(",", 1));

                        // The group test is a case-insensitive substring search of the whole
                        // AD_Groups setting, so "Admins" also matches a setting that contains
                        // "DomainAdmins". A DN without a comma gives l of -1 and a negative
                        // length, which throws into the catch.
                        if (Convert.ToDouble(i) != -1 && AD_Groups.ToLower().Contains(s.Substring((int)Math.Round(Convert.ToDouble(i) + 1), (int)Math.Round(Convert.ToDouble(l) - Convert.ToDouble(i) - 1)).ToLower()))
                        {
                            isValidUser = true;
                            break;
                        }

                    }
                    if (!isValidUser)
                    {
                        PushError(new app_exception(51u, "Access Denied.", app_exception.errSeverity.Warning));
                        SWEventLogging.WriteEntryAndLogToFile("AD - Access Denied for the user '" + strUsername + "'.", EventLogEntryType.Information);
                        functionReturnValue = false;
                        return functionReturnValue;
                    }
                }

                // A directory user with no local row gets one with group id 2 and the supplied
                // password value. The call then returns false with an informational message, so
                // the first directory login never succeeds by itself.
                if (!GetUserByName(strUsername.Trim(), ref UID))
                {
                    user newUser = new user() { Name = strUsername.Trim(), Password = strPasswordHash, UGID = 2u };
                    AddUser(ref newUser, false);
                    PushError(new app_exception(51u, "First Time Login. Please login again to access Kiwi Web Access", app_exception.errSeverity.Informational));
                    functionReturnValue = false;
                    return functionReturnValue;
                }

                SWEventLogging.WriteEntryAndLogToFile("AD - Login for user '" + strUsername + "' successful.", EventLogEntryType.Information);
                functionReturnValue = true;
                return functionReturnValue;
            }
            catch (Exception ex)
            {
                PushError(new app_exception(51u, "Authentication Failed.  Incorrect user name or password.", app_exception.errSeverity.Warning));
                SWEventLogging.WriteEntryAndLogToFile("AD Authentication Failed : " + ex.Message, EventLogEntryType.Information);
                functionReturnValue = false;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Escapes the LDAP filter special characters as hex escapes. Backslash is replaced first
        /// so the backslashes added by later replacements are not escaped again; for example, "a*b"
        /// becomes "a\2ab".
        /// </summary>
        private static string LdapFilterEscape(string value)
        {
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        /// <summary>
        /// Maps a setting string to a DirectoryServices flag with case-sensitive matching. Unknown
        /// or empty values fall back to Secure, and "SecureSocketLayer" maps to Encryption.
        /// </summary>
        private AuthenticationTypes DirectoryAuthType(string str)
        {
            AuthenticationTypes functionReturnValue;
            if (str == "Anonymous")
            {
                functionReturnValue = AuthenticationTypes.Anonymous;
            }
            else if (str == "Delegation")
            {
                functionReturnValue = AuthenticationTypes.Delegation;
            }
            else if (str == "Encryption")
            {
                functionReturnValue = AuthenticationTypes.Encryption;
            }
            else if (str == "FastBind")
            {
                functionReturnValue = AuthenticationTypes.FastBind;
            }
            else if (str == "None")
            {
                functionReturnValue = AuthenticationTypes.None;
            }
            else if (str == "ReadonlyServer")
            {
                functionReturnValue = AuthenticationTypes.ReadonlyServer;
            }
            else if (str == "Sealing")
            {
                functionReturnValue = AuthenticationTypes.Sealing;
            }
            else if (str == "Secure")
            {
                functionReturnValue = AuthenticationTypes.Secure;
            }
            else if (str == "SecureSocketLayer")
            {
                functionReturnValue = AuthenticationTypes.Encryption;
            }
            else if (str == "ServerBind")
            {
                functionReturnValue = AuthenticationTypes.ServerBind;
            }
            else if (str == "Signing")
            {
                functionReturnValue = AuthenticationTypes.Signing;
            }
            else
            {
                functionReturnValue = AuthenticationTypes.Secure;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Returns the DNS suffix of the first network interface that has one, or an empty string
        /// if none does.
        /// </summary>
        private string GetADURL()
        {
            NetworkInterface[] networks = NetworkInterface.GetAllNetworkInterfaces();
            string domainString = "";
            foreach (var network in networks)
            {
                domainString = network.GetIPProperties().DnsSuffix;
                if (!string.IsNullOrEmpty(domainString))
                    break;
            }
            return domainString;
        }

        /// <summary>
        /// Finds the next row, starting after offset, that contains SearchTerm in the listed
        /// columns, and reports the page it falls on. The page size is n; on a miss, NewPageIndex
        /// keeps the current page.
        /// </summary>
        public uint FindNext(uint UID, uint FID, uint offset, uint n, int CurrentPageIndex, string SearchTerm, ref int NewPageIndex, filter_quick QuickFilterTerms, List<string> ColumnList)
        {
            uint functionReturnValue;
            string strFromSQL, strWhereExtra;
            uint matchedIndex;

            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                functionReturnValue = 1u;
                return functionReturnValue;
            }

            strFromSQL = null;
            strWhereExtra = null;
            matchedIndex = 0u;

            // strWhereExtra is filled but not passed on; only the FROM part goes to the search.
            GetEventSQL(UID, FID, ref strFromSQL, ref strWhereExtra, QuickFilterTerms);
            if (dbEvent.FindNextEx("PelvaRenEvent", strFromSQL, offset, n, SearchTerm, ColumnList, ref matchedIndex) == 0L)
            {
                // The matched index is one-based. With n = 10, matchedIndex 26 gives (26 - 1) / 10
                // = 2, which is the zero-based third page.
                NewPageIndex = (int)((matchedIndex - 1L) / n);
                functionReturnValue = 0u;
            }
            else
            {
                PushError(new app_exception(273u, "Web Access can't find any additional occurrences of '" + SearchTerm + "'", app_exception.errSeverity.Warning));
                NewPageIndex = CurrentPageIndex;
                functionReturnValue = 1u;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Mirrors FindNext but searches backwards. On a miss, NewPageIndex is reset to 0 instead
        /// of keeping the current page.
        /// </summary>
        public uint FindPrevious(uint UID, uint FID, uint offset, uint n, int CurrentPageIndex, string SearchTerm, ref int NewPageIndex, filter_quick QuickFilterTerms, List<string> ColumnList)
        {
            uint functionReturnValue;
            string strFromSQL, strWhereExtra;
            uint matchedIndex;

            if (!bInitialized)
            {
                PushError(new app_exception(app_exception.enumUILError.AppNotInitialized, "Application core not yet initialized.", app_exception.errSeverity.Critical));
                functionReturnValue = 1u;
                return functionReturnValue;
            }

            strFromSQL = null;
            strWhereExtra = null;
            matchedIndex = 0u;

            GetEventSQL(UID, FID, ref strFromSQL, ref strWhereExtra, QuickFilterTerms);
            if (dbEvent.FindPreviousEx("PelvaRenEvent", strFromSQL, offset, n, SearchTerm, ColumnList, ref matchedIndex) == 0L)
            {
                // Uses the same one-based to zero-based page conversion as FindNext, so
                // matchedIndex 10 with n = 10 gives page 0.
                NewPageIndex = (int)((matchedIndex - 1L) / n);
                functionReturnValue = 0u;
            }
            else
            {
                PushError(new app_exception(274u, "Web Access can't find any additional occurrences of '" + SearchTerm + "'", app_exception.errSeverity.Warning));
                NewPageIndex = 0;
                functionReturnValue = 1u;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Builds a WHERE fragment that ANDs one LIKE test per quick filter item, resolving each
        /// field alias to its database column through the event field list. It returns null when
        /// there are no items or any alias is unknown.
        /// </summary>
        private string GetQuickFilterTermsSQL(uint DefaultETID, filter_quick QuickFilterTerms)
        {
            string functionReturnValue;

            if (QuickFilterTerms.items.Count == 0)
            {
                functionReturnValue = null;
            }
            else
            {
                var sb = new System.Text.StringBuilder();
                int i = 1;

                foreach (var QFilterItem in QuickFilterTerms.items)
                {
                    // Since i never exceeds the item count inside the loop, this effectively
                    // checks only i != 1. For two items the result is "colA LIKE '...' ESCAPE '\'
                    // AND colB LIKE '...' ESCAPE '\'".
                    if (i <= QuickFilterTerms.items.Count && i != 1)
                    {
                        sb.Append(" AND ");
                    }

                    string dbFieldName = null;
                    var eventFields = new DataTable();
                    // The field list is reloaded for every item. Column 1 holds the alias and
                    // column 2 holds the database field name.
                    GetEventFieldList(DefaultETID, ref eventFields);

                    bool fieldFound = false;

                    foreach (DataRow dr in eventFields.Rows)
                    {
                        if (String.Equals(dr[1].ToString().ToLowerInvariant(), QFilterItem.fieldAlias.ToLowerInvariant()))
                        {
                            dbFieldName = dr[2].ToString();
                            fieldFound = true;
                            break;
                        }
                    }

                    if (fieldFound)
                    {
                        sb.Append(dbFieldName);
                        sb.Append(" LIKE ");
                        // The term is URL-decoded, then its LIKE wildcards are escaped, then it is
                        // quoted as SQL text; the ESCAPE clause makes the backslash from
                        // SQLiteEscLike literal.
                        sb.Append(SQLText(SQLiteEscLike(HttpUtility.UrlDecode(QFilterItem.term))));
                        sb.Append(" ESCAPE '\\' ");
                    }
                    else
                    {
                        // A single unknown alias drops the whole filter, not just that item, so
                        // the caller gets no quick filter at all.
                        functionReturnValue = null;
                        return functionReturnValue;
                    }

                    i++;
                }

                functionReturnValue = sb.ToString();
            }

            return functionReturnValue;
        }
    }
}
