/*
 * Checks over WMI whether a host looks like a Windows machine, and reads its host name. Each query
 * builds a select query and wraps it in a WmiRequest aimed at the given IP, with a credential made
 * from the user name and password. It then runs the request through a new WmiManager and reads
 * rows from the returned data reader. Node validation logs failures or rethrows them, depending on
 * the caller's flag. Name lookup swallows every error and falls back to a second WMI class when
 * the first gives nothing.
 */
using System;
using System.Data;
using System.Management;
using ValteMex.Common.Net;
using ValteMex.Logging;
using ValteMex.Net.WMI;

namespace ValteMex.Orion.Core.Common
{
    public static class WmiHelper
	{
        private const string WMI_EXCEPTION_MESSAGE = "ValidateWmiNode encountered a WmiException while validating Wmi node";
        private const string UNKNOWN_EXCEPTION_MESSAGE = "ValidateWmiNode encountered an unkown exception while validating Wmi node";
        private static readonly Log _log = new Log();
		/// <summary>
		/// Keeps the old call shape: exceptions are logged at error level instead of propagating.
		/// </summary>
		public static bool ValidateNode(string ip, string userName, string password )
        {
            return ValidateNode(ip, userName, password, false);
        }

        /// <summary>
        /// Returns true when a row's Manufacturer contains Microsoft or Windows, ignoring case.
        /// With no manufacturer, it returns true when Version has a major number of 5 or more. When
        /// reThrowException is false, any exception is logged and the method returns whatever
        /// wmiValid held at that moment.
        /// </summary>
        public static bool ValidateNode(string ip, string userName, string password, bool reThrowException)
        {
			bool wmiValid = false;
			try
			{
				_log.Verbose("Preparing Wmi Request");

				SelectQuery Query = WmiQueryBuilder.GetSelectQuery(
															"Win32_OperatingSystem", 
															new string[] {
																			"Manufacturer",
																			"Version"
                                                                        });

				WmiRequest request = new WmiRequest()
				{
					Credential = NetworkCredentialHelper.GetNetworkCredential(userName, password),
					TargetComputer = ip,
					ObjectQuery = Query,
				};

				_log.Verbose("Calling Host With Query");
				WmiManager manager = new WmiManager();
				using (IDataReader reader = manager.Query(request))
				{
					_log.Verbose("Reading results from Host");
					while (reader.Read())
					{
						string manufacturer = WmiReaderHelper.ReadValue<string>(reader, "Manufacturer");
						string versinoString = WmiReaderHelper.ReadValue<string>(reader, "Version");

						// A non-empty manufacturer decides the row on its own, and Version is not
						// consulted. For example, 'Microsoft Corporation' ends the loop with true,
						// while a non-matching vendor moves on to the next row.
						if (String.IsNullOrEmpty(manufacturer) == false)
						{
							if ((manufacturer.IndexOf("Microsoft", StringComparison.OrdinalIgnoreCase) == -1) &&
								(manufacturer.IndexOf("Windows", StringComparison.OrdinalIgnoreCase) == -1) )
							{
								continue;
							}
							wmiValid = true;
							break;
						}

						// Reached only when Manufacturer is null or empty. '6.1.7601' gives major
						// 6, so the result is true, while '4.0' stops the loop with false. Text
						// that Version cannot parse, such as a single number like '5', throws and
						// lands in the general catch.
						if (String.IsNullOrEmpty(versinoString) == false)
						{
							Version version = new Version(versinoString);
							if (version.Major < 5)
								break;
							wmiValid = true;
							break;
						}
					}
				}
				_log.Verbose("End Reading results from Host");

            }
            catch (WmiExceptionBase wex)
			{
                // A bare throw keeps the original stack trace for the caller.
                if (reThrowException)
                    throw;
                _log.Error(WMI_EXCEPTION_MESSAGE, wex);
            }
            catch (Exception ex)
			{
                if (reThrowException)
                    throw;
                _log.Error(UNKNOWN_EXCEPTION_MESSAGE, ex);
            }

			if(wmiValid)
				_log.DebugFormat("Node:{0} validated as WMI capable!", ip);
			else
				_log.DebugFormat("Unable to Validate Node:{0} as WMI capable!", ip);
			
            return wmiValid;


        }

	    /// <summary>
	    /// Tries win32_computersystem.DNShostname first, then falls back to
	    /// Win32_OperatingSystem.CSName when the first result is null or empty. Returns null when
	    /// both come back empty.
	    /// </summary>
	    public static string GetSysName(string ip, string userName, string password)
	    {
	        _log.DebugFormat("Sending WmiQuery for DNShostname IP [{0}]", ip);
            string sysName = QueryWMI(ip, userName, password,
                                      "win32_computersystem", "DNShostname");
            if (!String.IsNullOrEmpty(sysName))
	            return sysName;

            _log.Debug("DNShostname query failed, sending query for CSName");
            sysName = QueryWMI(ip, userName, password,
                                      "Win32_OperatingSystem", "CSName");
            if (!String.IsNullOrEmpty(sysName))
                return sysName;

            _log.DebugFormat("Unable to retrieve sysname on {0}", ip);
	        return null;
	    }

        /// <summary>
        /// Reads one property from the first row only. Returns null when there are no rows, and
        /// also on any exception, which is logged at debug rather than error level, so callers
        /// can't tell a failure from an empty result.
        /// </summary>
        private static string QueryWMI(string ip, string userName, string password, string className, string properyName)
        {
            _log.DebugFormat("Sending WmiQuery for SysName IP [{0}]", ip);
            string sysName;
            try
            {
                SelectQuery Query = WmiQueryBuilder.GetSelectQuery(
                                                            className,
                                                            new string[] {
                                                                            properyName
                                                                        });

                WmiRequest request = new WmiRequest()
                {
                    Credential = NetworkCredentialHelper.GetNetworkCredential(userName, password),
                    TargetComputer = ip,
                    ObjectQuery = Query,
                };

                using (IDataReader reader = new WmiManager().Query(request))
                {
                    // The body returns on the first row, so the loop acts as an if. A null value
                    // from that row is returned as is.
                    while (reader.Read())
                    {
                        sysName = WmiReaderHelper.ReadValue<string>(reader, properyName);
                        _log.DebugFormat("Recieved property {0} = [{1}] for IP [{2}]", properyName, sysName, ip);
                        return sysName;
                    }
                }
            }
            catch (WmiExceptionBase wex)
            {
                _log.Debug(WMI_EXCEPTION_MESSAGE, wex);
            }
            catch (Exception ex)
            {
                _log.Debug(UNKNOWN_EXCEPTION_MESSAGE, ex);
            }

            _log.DebugFormat("Query failed for {0}.{1} on {2}", className, properyName, ip);
            return null;
        }
	}
}
