/*
 * Wraps a System.Net.IPAddress and adds ordering and subnet arithmetic on top of it. It can be
 * built from text, a long, a byte array with or without a scope id, or an existing address, and
 * null or empty text becomes 0.0.0.0. The address bytes, string form and long form are computed on
 * first use and then cached. Comparison, ToLong and both mask methods share the byte cache, and
 * the mask methods clone the mask's bytes before writing to them. CIDRToMask turns a prefix length
 * into the dotted mask text that the string mask overloads parse.
 */
using System;
using System.Net;
using System.Globalization;
using System.Net.Sockets;


namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Wrapper for an IP v4 or v6 address with additional functionality
    /// Unfortunatly the designers of the System.Net.IPAddress class 
    /// decided to make it final (and it has no public constructors)
    /// so we can't inherit from it and we have to do a LOT of extra work
    /// to provide some on the fly features
    /// This class is *NOT* serializable because the IPAddress class isn't
    /// </summary>
	public sealed class SWIPAddr : IComparable
    {
        /// <summary>
        /// The wrapped address; it is assigned only in constructors, so the caches below never need
        /// invalidating.
        /// </summary>
        private IPAddress mIPAddress = null;
        /// <summary>
        /// Cached result of ToString, filled on the first call.
        /// </summary>
        private string mReportingIPString = null;
        /// <summary>
        /// Cached address bytes shared by GetAddressBytes, ToLong, CompareTo and the mask methods;
        /// callers must not modify this array.
        /// </summary>
        private byte[] mMyAddressBytes = null;
        /// <summary>
        /// Cached ToLong result; the -1 set by the private constructor means it has not been
        /// computed yet.
        /// </summary>
        private long mMyAddressAsLong = 0;

        /// <summary>
        /// Every constructor chains here, so the long cache always starts at the -1 sentinel.
        /// </summary>
        private SWIPAddr()
        {
            this.mMyAddressAsLong = -1;
        }

        internal SWIPAddr(string newAddress) : this()
        {
            if (newAddress != null)
            {
                if (newAddress.Length > 0)
                {
                    if ((char.IsWhiteSpace(newAddress[0]) == true)
                        || (char.IsWhiteSpace(newAddress[newAddress.Length - 1]) == true))
                    {
                        newAddress = newAddress.Trim();
                    }
                    this.mIPAddress = System.Net.IPAddress.Parse(newAddress.Trim());
                }
                else
                {
                    this.mIPAddress = new System.Net.IPAddress(0);
                }
            }
            else
            {
                this.mIPAddress = new System.Net.IPAddress(0);
            }
        }

        internal SWIPAddr(IPAddress newAddress) : this()
        {
            this.mIPAddress = newAddress;
        }

        internal SWIPAddr(long newAddress) : this()
        {
            this.mIPAddress = new System.Net.IPAddress(newAddress);
        }

        /// <summary>
        /// Builds an IPv6 address with the given scope id from a 16-byte array.
        /// </summary>
        internal SWIPAddr(byte[] newAddress, long scopeid) : this()
        {
            this.mIPAddress = new System.Net.IPAddress(newAddress, scopeid);
        }

        /// <summary>
        /// Create an address from a byte[].  A four byte IPv4 address is built
        /// by formatting the bytes as a string and parsing it.
        /// </summary>
        /// <param name="newAddress"></param>
        internal SWIPAddr(byte[] newAddress) : this()
        {
            if (newAddress.Length == 4)
            {
                this.mIPAddress = System.Net.IPAddress.Parse(
                    newAddress[0].ToString(CultureInfo.InvariantCulture) + "."
                    + newAddress[1].ToString(CultureInfo.InvariantCulture) + "."
                    + newAddress[2].ToString(CultureInfo.InvariantCulture) + "."
                    + newAddress[3].ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // attempt to create an IPv6 address
                this.mIPAddress = new System.Net.IPAddress(newAddress);
            }
        }

        internal IPAddress IPAddress
        {
            get { return this.mIPAddress; }
        }

        /// <summary>
        /// Fetches the bytes once and returns the same cached array, not a copy, on every later
        /// call.
        /// </summary>
        internal byte[] GetAddressBytes()
        {
            if (this.mMyAddressBytes == null)
            {
                mMyAddressBytes = this.mIPAddress.GetAddressBytes();
            }
            return this.mMyAddressBytes;
        }

        /// <summary>
        /// Formats once and returns the cached string afterwards.
        /// </summary>
        public override string ToString()
        {
            if (this.mReportingIPString != null)
            {
                return this.mReportingIPString;
            }
            else
            {
                this.mReportingIPString = this.mIPAddress.ToString();
                return this.mReportingIPString;
            }
        }

        /// <summary>
        /// Returns the address of this IP as a long IPv4 and IPv6 not packed 
        /// up into 32 bits 60 bits of info can be lost.
        /// </summary>
        internal long ToLong
        {
            get
            {
                if (this.mMyAddressAsLong > 0)
                {
                    return this.mMyAddressAsLong;
                }
                if (mMyAddressBytes == null)
                {
                    this.mMyAddressBytes = this.mIPAddress.GetAddressBytes();
                }
                this.mMyAddressAsLong 
                    = Convert.ToInt64(this.mMyAddressBytes[0])
                    + (Convert.ToInt64(this.mMyAddressBytes[1]) << 8)
                    + (Convert.ToInt64(this.mMyAddressBytes[2]) << 16)
                    + (Convert.ToInt64(this.mMyAddressBytes[3]) << 24);
                return this.mMyAddressAsLong;
            }
        }

        /// <summary>
        /// Orders addresses byte by byte from the first byte and returns -1, 0 or 1; it accepts an
        /// SWIPAddr, an IPAddress or a parseable string, and throws ArgumentException for anything
        /// else, including null.
        /// </summary>
        public int CompareTo(Object obj)
        {
            byte[] theirBytes = null;

            // get our bytes
            if (obj is SWIPAddr) // trivial
            {
                theirBytes = ((SWIPAddr)obj).GetAddressBytes();
            }
            else if (obj is System.Net.IPAddress)
            {
                theirBytes = ((IPAddress)obj).GetAddressBytes();                 
            }
            else if (obj is String)
            {
                try
                {
                    theirBytes = System.Net.IPAddress.Parse((String)obj).GetAddressBytes();              
                }
                catch
                {
                    throw new ArgumentException("String could not be converted to an IP Address");
                }
            }            
            else
            {
                throw new ArgumentException("Parameter could not be converted to an IP Address");
            }

            if (this.mMyAddressBytes == null)
            {
                this.mMyAddressBytes = this.mIPAddress.GetAddressBytes();
            }

            // Only addresses of the same family are compared; 4 bytes against 16 throws rather
            // than ordering the families.
            if (this.mMyAddressBytes.Length.Equals(theirBytes.Length))
            {
                // do the comparison between each byte.  return the sign of the result
                int i = 0;
                int tempResult = 0;
                for (i = 0; i <= this.mMyAddressBytes.Length - 1; i++)
                {
                    tempResult = this.mMyAddressBytes[i].CompareTo(theirBytes[i]);
                    if (!tempResult.Equals(0))
                    {
                        return Math.Sign(tempResult);
                    }
                }
                return 0;
            }
            else
            {
                throw new ArgumentException("Cannot compare IPv6 and IPv4 Addresses");
            }
        }

        /// <summary>
        /// Parses the mask text and delegates; any failure, such as an unparsable mask, yields null
        /// instead of an exception.
        /// </summary>
        internal SWIPAddr ZeroIPFromMask(string subNetMask)
        {
            try
            {
                return (this.ZeroIPFromMask(new SWIPAddr(subNetMask)));
            }
            catch
            {
                return (null);
            }
        }

        /// <summary>
        /// Computes the network address by ANDing each address byte with the matching mask byte.
        /// </summary>
        internal SWIPAddr ZeroIPFromMask(SWIPAddr subNetMask)
        {
            byte[] myBytes = null;
            byte[] resultingBytes = null;

            // get our bytes
            if (this.mMyAddressBytes == null)
            {
                this.mMyAddressBytes = this.mIPAddress.GetAddressBytes();
            }
            myBytes = this.mMyAddressBytes;
            // Cloned because GetAddressBytes returns the mask's cached array, which the loop below
            // overwrites.
            resultingBytes = (byte[])subNetMask.GetAddressBytes().Clone();

            if (resultingBytes.Length.Equals(myBytes.Length))
            {
                int i = 0;
                for (i = resultingBytes.GetLowerBound(0);
                        i <= resultingBytes.GetUpperBound(0); i++)
                {
                    resultingBytes[i] = (byte)(resultingBytes[i] & myBytes[i]);
                }
                return new SWIPAddr(resultingBytes);
            }
            // A mask and an address of different families give 0.0.0.0.
            return new SWIPAddr("0.0.0.0");
        }

        /// <summary>
        /// Handles the mask text like ZeroIPFromMask: any failure returns null.
        /// </summary>
        internal SWIPAddr BroadcastIPFromMask(string subNetMask)
        {
            try
            {
                return (this.BroadcastIPFromMask(new SWIPAddr(subNetMask)));
            }
            catch
            {
                return (null);
            }
        }

        internal SWIPAddr BroadcastIPFromMask(SWIPAddr subNetMask)
        {
            byte[] myBytes = null;
            byte[] maskBytes = null;
            // get our bytes
            if (this.mMyAddressBytes == null)
            {
                this.mMyAddressBytes = this.mIPAddress.GetAddressBytes();
            }
            myBytes = this.mMyAddressBytes;
            maskBytes = (byte[])subNetMask.GetAddressBytes().Clone();

            if (maskBytes.Length.Equals(myBytes.Length))
            {
                int i = 0;
                for (i = maskBytes.GetLowerBound(0);
                        i <= maskBytes.GetUpperBound(0); i++)
                {
                    maskBytes[i] = (byte)((maskBytes[i] ^ 255) | myBytes[i]);
                }
                return new SWIPAddr(maskBytes);
            }
            // On a family mismatch the address itself is returned, not a copy.
            return this;
        }

        public static string CIDRToMask(int cidr)
        {
            if (cidr < 0)
            {
                cidr = 0;
            }
            else if (cidr > 32)
            {
                cidr = 32;
            }
            // Each mask has cidr leading one bits: 20 is 8 + 8 + 4 ones, so the third byte is
            // 11110000 = 240, giving 255.255.240.0.
            switch (cidr)
            {
                case 32:
                    return "255.255.255.255";
                case 31:
                    return "255.255.255.254";
                case 30:
                    return "255.255.255.252";
                case 29:
                    return "255.255.255.248";
                case 28:
                    return "255.255.255.240";
                case 27:
                    return "255.255.255.224";
                case 26:
                    return "255.255.255.192";
                case 25:
                    return "255.255.255.128";
                case 24:
                    return "255.255.255.0";
                case 23:
                    return "255.255.254.0";
                case 22:
                    return "255.255.252.0";
                case 21:
                    return "255.255.248.0";
                case 20:
                    return "255.255.240.0";
                case 19:
                    return "255.255.224.0";
                case 18:
                    return "255.255.192.0";
                case 17:
                    return "255.255.128.0";
                case 16:
                    return "255.255.0.0";
                case 15:
                    return "255.254.0.0";
                case 14:
                    return "255.252.0.0";
                case 13:
                    return "255.248.0.0";
                case 12:
                    return "255.240.0.0";
                case 11:
                    return "255.224.0.0";
                case 10:
                    return "255.192.0.0";
                case 9:
                    return "255.128.0.0";
                case 8:
                    return "255.0.0.0";
                case 7:
                    return "254.0.0.0";
                case 6:
                    return "252.0.0.0";
                case 5:
                    return "248.0.0.0";
                case 4:
                    return "240.0.0.0";
                case 3:
                    return "224.0.0.0";
                case 2:
                    return "192.0.0.0";
                case 1:
                    return "128.0.0.0";
                case 0:
                    return "0.0.0.0";
                default:
                    return "0.0.0.0";
            }
        }
    }
}
