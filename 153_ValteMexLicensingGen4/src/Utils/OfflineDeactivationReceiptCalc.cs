/*
 * Builds and parses receipts that prove a license was deactivated offline. A receipt ID is the
 * SHA-256 of a fixed salt, the activation key, the base64 store serial number and the
 * multi-activation row id, printed as dash-separated hex groups. Receipt text holds one
 * activationKey:receiptId:ihpk line per receipt, with # starting a comment. Validation rebuilds
 * the ID from the same inputs and compares the strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Utils
{
    class OfflineDeactivationReceiptCalc
    {
        private static string Salt => "<salt-placeholder>";
        private const string DeactivationReceiptComment = "#";
        private const string DeactivationReceiptDataSeparator = "-";
        private const char DeactivationReceiptGroupSeparator = ':';
        private const string DeactivationRecieptRegularExpression = "^([a-f0-9]{32}):([a-f0-9]{64}):([a-f0-9]{8})$";

        private static string GetUmid(ILicenseDetail lic, ILicenseStore store)
        {
            // Throws when the store has no serial number for this product and version; otherwise
            // the base64 form of the serial number is what gets hashed.
            byte[] serialNumber = store.GetSerialNumber(lic.ProductName, lic.LicenseVersion);
            if (serialNumber == null)
            {
                throw new LicenseFrameworkException("expected container not found", ErrorCode.LicenseStoreError);
            }
            return Convert.ToBase64String(serialNumber);
        }

        private static ulong? GetMultiActivationRowId(ILicenseDetail lic)
        {
            return lic.GetValue(WellKnownFeatures.MultiActivationRowIdFeatureName);
        }

        internal static IEnumerable<OfflineDeactivationReceipt> ParseOfflineDeactivationReceipt(string deactivationReceiptPayload)
        {
            if (deactivationReceiptPayload == null)
            {
                throw new ArgumentNullException("Parsing of the deactivation receipt failed because it doesn't cotain any data.");
            }
            List<OfflineDeactivationReceipt> result = new List<OfflineDeactivationReceipt>();
            // Splitting on CR and LF separately and dropping empty entries lets CRLF, LF and blank
            // lines all work. Each line loses everything from its first #, is trimmed, and is
            // skipped if nothing remains. Parsing is eager, so one malformed line throws and no
            // receipts are returned.
            string[] array = deactivationReceiptPayload.Split(new string[]
            {
                "\r",
                "\n"
            }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                text = RemoveComments(text);
                text = text.Trim();
                if (!string.IsNullOrEmpty(text))
                {
                    result.Add(ParseDeactivationReceiptPayload(text));
                }
            }
            return result;
        }

        private static string RemoveComments(string row)
        {
            int num = row.IndexOf("#", StringComparison.Ordinal);
            if (num >= 0)
            {
                return row.Remove(num);
            }
            return row;
        }

        private static OfflineDeactivationReceipt ParseDeactivationReceiptPayload(string payload)
        {
            // The pattern is checked with dashes removed, so dashes may appear anywhere; what
            // remains must be 32 hex digits, a colon, 64 hex digits, a colon and 8 hex digits, in
            // any case. The parts are then taken from the original text, so ActivationKey and
            // ReceiptId keep their dashes and are only upper-cased.
            if (!Regex.IsMatch(RemoveDataSeparator(payload), DeactivationRecieptRegularExpression, RegexOptions.IgnoreCase))
            {
                throw new LicenseFrameworkException("Parsing of deactivation receipt failed, please contact the ValteMex support for help", ErrorCode.UnableToParseUmid);
            }
            string[] array = payload.Split(new[]
            {
                ':'
            });
            // Ihpk is parsed as hexadecimal, and its eight digits cap it at 0xFFFFFFFF.
            return new OfflineDeactivationReceipt
            {
                ActivationKey = array[0].ToUpper(CultureInfo.CurrentCulture),
                ReceiptId = array[1].ToUpper(CultureInfo.CurrentCulture),
                Ihpk = ulong.Parse(RemoveDataSeparator(array[2]), NumberStyles.HexNumber)
            };
        }

        private static string RemoveDataSeparator(string currentRow)
        {
            return currentRow.Replace("-", "");
        }

        internal static OfflineDeactivationReceipt CreateOfflineDeactivationReceipt(string activationKey, string umid, ulong ihpk)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // ihpk is appended as decimal text, so a value of 255 adds "255" to the hashed
                // string.
                byte[] bytes = Encoding.ASCII.GetBytes(Salt + activationKey + umid + ihpk);
                byte[] hash = sha.ComputeHash(bytes);
                StringBuilder sb = new StringBuilder();
                // The 32-byte hash is read four bytes per pass, giving eight groups such as
                // "1A2B-3C4D" joined by dashes: 64 hex digits in 79 characters.
                for (int i = 0; i < hash.Length;)
                {
                    if (i > 0)
                    {
                        sb.Append(DeactivationReceiptDataSeparator);
                    }
                    sb.AppendFormat("{0:X2}{1:X2}-{2:X2}{3:X2}", hash[i++], hash[i++], hash[i++], hash[i++]);
                }
                return new OfflineDeactivationReceipt
                {
                    ReceiptId = sb.ToString(),
                    ActivationKey = activationKey,
                    Ihpk = ihpk
                };
            }
        }

        internal static OfflineDeactivationReceipt CreateOfflineDeactivationReceipt(ILicenseServices services, ILicenseDetail lic)
        {
            ILicenseStore service = services.GetService<ILicenseStore>();
            // A license without a multi-activation row id is hashed with 0 in its place.
            return CreateOfflineDeactivationReceipt(lic.ActivationKey, GetUmid(lic, service), GetMultiActivationRowId(lic) ?? 0UL);
        }

        internal static bool IsOfflineDeactivationReceiptValid(OfflineDeactivationReceipt receipt, string umid, uint ihpk)
        {
            // The receipt is valid only when the rebuilt ID equals the stored one exactly, in an
            // ordinal, case-sensitive comparison.
            return CreateOfflineDeactivationReceipt(receipt.ActivationKey, umid, ihpk).ReceiptId.Equals(receipt.ReceiptId);
        }

        public bool ValidateReceipt(string deactivationReceiptPayload)
        {
            // Returns true as soon as one receipt exists; a payload holding only comments or blank
            // lines gives false, and a malformed line makes the parser throw.
            foreach (OfflineDeactivationReceipt deactivationReceipt in ParseOfflineDeactivationReceipt(deactivationReceiptPayload))
            {
                return true;
            }
            return false;
        }
    }
}
