/*
 * Reads a remote server's time of day through the Win32 NetRemoteTOD call, copies the native
 * buffer into structTIME_OF_DAY_INFO, frees it, and converts the fields into a DateTime plus a
 * time zone offset in TimeInfo.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Helpers
{
    public class TimeInfo
    {
        public DateTime DateTime;
        public int TimeZoneOffset;
    }

    public class RemoteServerTimeHelper
    {
        [DllImport("netapi32.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern int NetRemoteTOD(string UncServerName, ref IntPtr BufferPtr);

        [DllImport("netapi32.dll")]
        private static extern void NetApiBufferFree(IntPtr bufptr);
        public TimeInfo XNetRemoteTOD(string ServerName)
        {
            structTIME_OF_DAY_INFO structTODInfo = new structTIME_OF_DAY_INFO();
            IntPtr pTODInfo = IntPtr.Zero;
            try
            {
                int iResult = NetRemoteTOD(ServerName, ref pTODInfo);
                // A positive status is a network API error code, turned into a Win32Exception
                // carrying its message.
                if (iResult > 0)
                {
                    throw (new Win32Exception(iResult));
                }
                structTODInfo = (structTIME_OF_DAY_INFO)Marshal.PtrToStructure(pTODInfo, typeof(structTIME_OF_DAY_INFO));
            }
            finally
            {
                // Runs even when the call fails or marshalling throws, so the API-allocated buffer
                // is released.
                NetApiBufferFree(pTODInfo);
            }
            // Hundredths become milliseconds: itod_hunds 45 gives 450 ms.
            DateTime datetime = new DateTime(structTODInfo.itod_year,
                                             structTODInfo.itod_month,
                                             structTODInfo.itod_day,
                                             structTODInfo.itod_hours,
                                             structTODInfo.itod_mins,
                                             structTODInfo.itod_secs,
                                             structTODInfo.itod_hunds * 10);
            return new TimeInfo
            {
                DateTime = datetime,
                TimeZoneOffset = -structTODInfo.itod_timezone,
            };
        }
    }
    /// <summary>
    /// Field order must stay exactly as declared, since PtrToStructure copies the native
    /// TIME_OF_DAY_INFO layout field by field.
    /// </summary>
    internal struct structTIME_OF_DAY_INFO
    {
        public int itod_elapsedt;
        public int itod_msecs;
        public int itod_hours;
        public int itod_mins;
        public int itod_secs;
        public int itod_hunds;
        public int itod_timezone;
        public int itod_tinterval;
        public int itod_day;
        public int itod_month;
        public int itod_year;
        public int itod_weekday;
    }
}
