/*
 * Turns IPv4 search text into FastBitWhereClause conditions on a numeric address field.
 * BuildIPAddressWhereCondition walks the dotted parts left to right. Runs of plain octets become
 * one BETWEEN range, masked to drop octets already handled. An octet with % wildcards becomes an
 * OR of BETWEEN ranges over the values 0 to 255 it matches. BuildIPRangeWhereCondition reads a
 * from-to pair into one BETWEEN. Each condition is preceded by AddOperator(And), which does
 * nothing on an empty clause, so no result begins with AND.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.FastBit.Client.Querying {
    public static class QueryHelper {
        /// <summary>
        /// Two dotted quads separated by a hyphen, with spaces allowed around it; groups check only
        /// digit counts, not the 0 to 255 range.
        /// </summary>
        private const string IP_RANGE_PATTERN = @"^(\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}) *- *(\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3})$";
        private static readonly Regex IPRangeRegex = new Regex(IP_RANGE_PATTERN, RegexOptions.Compiled);

        public static FastBitWhereClause BuildIPAddressWhereCondition(FastBitSelectElement field, string searchStr) {
            FastBitWhereClause result = new FastBitWhereClause();

            string[] searchStrings = searchStr.Split(new char[] { '.' });
            if (searchStrings.Length > 4) {
                throw new ArgumentOutOfRangeException("IPv4 address cannot have more than four parts.");
            }
            byte[] ipPrefixBytes = new byte[searchStrings.Length];
            // Index of the first octet not yet covered by a condition.
            int minMatchByte = 0;

            // Runs one step past the last part so pending plain octets get flushed into a range.
            for (int i = 0; i <= searchStrings.Length; ++i) {
                int num;
                if (i < searchStrings.Length && int.TryParse(searchStrings[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out num)) {
                    if (num > 255) {
                        throw new ArgumentOutOfRangeException(
                            string.Format(
                                @"IPv4 can't contain numbers greater than {0}. Wrong number in the IP: {1}",
                                byte.MaxValue, num));
                    }
                    ipPrefixBytes[i] = (byte)num;
                } else {
                    if (minMatchByte < i) {
                        UInt32 prefixMin = 0;
                        UInt32 prefixMax = 0;
                        for (int k = minMatchByte; k < 4; ++k) {
                            prefixMin <<= 8;
                            prefixMax <<= 8;
                            if (k < i) {
                                prefixMin |= ipPrefixBytes[k];
                                prefixMax |= ipPrefixBytes[k];
                            } else {
                                prefixMax |= 0xff;
                            }
                        }

                        // After a wildcard octet the higher octets are already constrained, so the
                        // field is masked: with minMatchByte 1 the mask is 16777215 and "%.5.6"
                        // compares the low 24 bits against 0x050600 to 0x0506FF. The field is
                        // formatted with its ToString, which is the bare name only when alias
                        // equals expression.
                        string fieldTemplate = minMatchByte == 0 ? "{0}" : "({0} & {1})";
                        UInt32 offsetMask = UInt32.MaxValue >> minMatchByte * 8;
                        string offsetMaskStr = offsetMask.ToString(CultureInfo.InvariantCulture);

                        result.AddOperator(WhereOperator.And)
                            .AddBetweenCondition<UInt32>(String.Format(CultureInfo.InvariantCulture,
                                                                       fieldTemplate, field, offsetMaskStr), prefixMin, prefixMax);
                    }
                    if (i >= searchStrings.Length) {
                        break;
                    }
                    string currentFilter = searchStrings[i];

                    string[] filterParts = currentFilter.Split(new char[] { '%' });
                    FastBitWhereClause subResult = new FastBitWhereClause();

                    bool notWildcard;
                    // An empty octet, from "10." or "10..1", adds no condition and so matches any
                    // value.
                    if (currentFilter.Length != 0) {
                        notWildcard = true;
                        foreach (string filterPart in filterParts) {
                            if (filterPart.Length != 0) {
                                int matchValue;
                                // Every non-empty piece must be plain digits no greater than 255;
                                // each valid piece sets notWildcard false, so "%" alone leaves it
                                // true and adds no condition.
                                if (notWildcard = !int.TryParse(filterPart, NumberStyles.None, CultureInfo.InvariantCulture, out matchValue)) {
                                    throw new ArgumentOutOfRangeException(String.Format("Invalid characters '{0}' found in the search pattern.", filterPart));
                                }
                                if (matchValue > 255) {
                                    throw new ArgumentOutOfRangeException(
                                        string.Format(
                                            @"IPv4 can't contain numbers greater than {0}. Wrong number in the IP: {1}",
                                            byte.MaxValue, matchValue));
                                }
                            }
                        }

                        if (!notWildcard) {
                            // "1%" becomes ^1.*$, which matches 1, 10 to 19 and 100 to 199.
                            string searchPattern = "^" + currentFilter.Replace("%", ".*") + "$";
                            string fieldTemplate = i == 0 ? "{0}" : "({0} & {1})";
                            UInt32 offsetMask = UInt32.MaxValue >> i * 8;
                            string offsetMaskStr = offsetMask.ToString(CultureInfo.InvariantCulture);

                            int startRange = 0;
                            int endRange = 0;

                            // Each run of consecutive matching values becomes one BETWEEN; 256 is
                            // never tested against the pattern and closes the last run. At octet 0
                            // the run 10 to 19 yields 167772160 to 335544319.
                            while (endRange <= 256) {
                                if (endRange == 256 || !Regex.IsMatch(endRange.ToString(CultureInfo.InvariantCulture), searchPattern)) {
                                    if (startRange < endRange) {
                                        // offset covers the lower octets, so value v at this
                                        // position spans v*(offset+1) to v*(offset+1)|offset; at
                                        // octet 3 offset is 0 and the range is v to v.
                                        UInt32 offset = offsetMask >> 8;
                                        Int64 lowValue = startRange * ((Int64)offset + 1);
                                        Int64 highValue = (endRange - 1) * (offset + 1) | offset;

                                        subResult.AddOperator(WhereOperator.Or)
                                            .AddBetweenCondition<Int64>(
                                            String.Format(CultureInfo.InvariantCulture, fieldTemplate, field, offsetMaskStr),
                                            lowValue,
                                            highValue);
                                    }
                                    startRange = endRange + 1;
                                }
                                // move to next number
                                ++endRange;
                            }
                        }
                    } else {
                        notWildcard = true;
                    }

                    if (!notWildcard) {
                        // No value matched, as with "0%1" where only 0 starts with 0, so 1=0 makes
                        // the whole condition false.
                        if (subResult.IsEmpty) {
                            subResult.AddCondition("1=0");
                        }
                        result.AddOperator(WhereOperator.And).AddCondition(subResult);
                    }
                    minMatchByte = i + 1;
                }
            }

            return result;
        }

        public static FastBitWhereClause BuildIPRangeWhereCondition(FastBitSelectElement field, string searchStr) {

            FastBitWhereClause where = new FastBitWhereClause();
            // Input that doesn't match the pattern is returned unchanged by Replace, so both ends
            // are then the whole string.
            string ipFrom = IPRangeRegex.Replace(searchStr, "$1");
            string ipTo = IPRangeRegex.Replace(searchStr, "$2");

            string ipFromSort = IPAddressConvertor.IPSortFromIP(ipFrom);
            string ipToSort = IPAddressConvertor.IPSortFromIP(ipTo);

            // Convert.ToInt64 throws FormatException unless the converted text is a decimal
            // integer.
            Int64 ipFromNum = Convert.ToInt64(ipFromSort);
            Int64 ipToNum = Convert.ToInt64(ipToSort);

            UInt32 ipFromForWhere;
            UInt32 ipToForWhere;

            // Orders the ends so BETWEEN gets low then high; equal ends give a one-address range.
            if (ipFromNum.CompareTo(ipToNum) < 0) {
                ipFromForWhere = (UInt32)IPAddressConvertor.IPAddressLongToInt(ipFromNum);
                ipToForWhere = (UInt32)IPAddressConvertor.IPAddressLongToInt(ipToNum);
            } else {
                ipFromForWhere = (UInt32)IPAddressConvertor.IPAddressLongToInt(ipToNum);
                ipToForWhere = (UInt32)IPAddressConvertor.IPAddressLongToInt(ipFromNum);
            }

            where.AddOperator(WhereOperator.And).AddBetweenCondition(field, ipFromForWhere, ipToForWhere);

            return where;
        }
    }
}
