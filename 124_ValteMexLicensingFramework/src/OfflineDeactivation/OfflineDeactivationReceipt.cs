/*
 * Builds, prints and parses offline deactivation receipts. A receipt id is a SHA-256 hash of a
 * salt, the activation key, the machine id and the number Ihpk, printed as dashed hex. A receipt
 * line pairs that id with the key and the low 32 bits of Ihpk. Parsing splits a payload into
 * lines, drops comments and blank lines, and turns each remaining line into a receipt or throws.
 * Validation recomputes the hash for a given machine id and Ihpk and compares the ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework.OfflineDeactivation
{
  public class OfflineDeactivationReceipt
  {
    public string ActivationKey { get; set; }
    public string ReceiptId { get; set; }
    public ulong Ihpk { get; set; }

    public override string ToString()
    {
        var ihpkBytes = BitConverter.GetBytes(this.Ihpk);

        // Printing BitConverter bytes 3 to 0 gives the low 32 bits as big-endian hex on a
        // little-endian platform, so Ihpk 0x12345678 prints as "1234-5678"; higher bits are not
        // printed. Each line ends in CRLF.
        return string.Format("{0}:{1}:{2:X2}{3:X2}-{4:X2}{5:X2}\r\n", ActivationKey, ReceiptId, ihpkBytes[3], ihpkBytes[2], ihpkBytes[1], ihpkBytes[0]);
    }
  }

  class OfflineDeactivationReceiptCalc
    {
      private const string DeactivationReceiptComment = "#";
      private const string DeactivationReceiptDataSeparator = "-";
      private const char DeactivationReceiptGroupSeparator = ':';

      // Structure of the Deactivation Receipt: 1_char * 32_alfanumeric:64_alfanumeric:8_alfanumeric   
      private const string DeactivationRecieptRegularExpression = "^([a-f0-9]{32}):([a-f0-9]{64}):([a-f0-9]{8})$";

        private static string Salt
        { 
            get
            {
                // The salt is prefixed to every hash input, so a receipt only checks out against
                // code that uses the same salt.
                return 
                //Products should share a salt if they have the same activation key structure!
                     "SALT_PLACEHOLDER";
            }
       }

        private static string GetUmid(IProductLicense lic, ILicenseStore store)
        {
            var storeUmid = store.GetOrCreateSerialNumber(lic.ProductName, lic.LicenseVersion, false);
            // The store's serial number bytes, as Base64 text, serve as the machine id in the
            // hash.
            return Convert.ToBase64String(storeUmid);
        }
        
        private static ulong GetMultiActivationRowId(IProductLicense lic)
        {
            ulong rowId = 0;
            // The call's bool result is not checked; rowId starts at 0, and whatever value the
            // call leaves in it is returned.
            lic.TryGetFeatureValue(WellKnownFeatures.MultiActivationRowIdFeatureName, out rowId);
            return rowId;
        }
      

      /// <summary>
      /// A null payload throws, and an empty one yields an empty list. A single malformed line
      /// throws DeactivationReceiptParserException, so no receipts are returned.
      /// </summary>
      internal static IEnumerable<OfflineDeactivationReceipt> ParseOfflineDeactivationReceipt(string deactivationReceiptPayload)
      {
        if (deactivationReceiptPayload == null)
        {
          throw new ArgumentNullException("Parsing of the deactivation receipt failed because it doesn't cotain any data.");
        }

        var validReceiptsList = new List<OfflineDeactivationReceipt>();

        // Splitting on CR and LF separately with RemoveEmptyEntries handles CRLF, LF and CR line
        // endings alike.
        foreach (var currentRow in deactivationReceiptPayload.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries))
        {
          var miniRow = currentRow;

          miniRow = RemoveComments(miniRow);
          miniRow = miniRow.Trim();

          if (!string.IsNullOrEmpty(miniRow))
          {
            validReceiptsList.Add(ParseDeactivationReceiptPayload(miniRow));
          }
        }

        return validReceiptsList;
      }

      private static string RemoveComments(string row)
      {
        var position = row.IndexOf(DeactivationReceiptComment);
        // Everything from the first '#' on is dropped, so a line starting with '#' becomes empty
        // and is skipped.
        return position >= 0 ? row.Remove(position) : row;
      }

      private static OfflineDeactivationReceipt ParseDeactivationReceiptPayload(string payload)
      {
        // Dashes are removed before matching, so the line must hold 32, 64 and 8 hex digits in
        // three colon-separated groups, in any case. The exact match also ensures that the Split
        // below yields three parts.
        if (!Regex.IsMatch(RemoveDataSeparator(payload), DeactivationRecieptRegularExpression, RegexOptions.IgnoreCase))
        {
          throw new DeactivationReceiptParserException("Parsing of deactivation receipt failed, please contact the ValteMex support for help");
        }

        // Fields are taken from the original line, so ActivationKey and ReceiptId keep any dashes.
        // Only the Ihpk group has its dashes removed before hex parsing, so "1234-5678" gives
        // 0x12345678.
        var receiptData = payload.Split(DeactivationReceiptGroupSeparator);
        return new OfflineDeactivationReceipt
            {
              ActivationKey = receiptData[0].ToUpper(),
              ReceiptId = receiptData[1].ToUpper(),
              Ihpk = ulong.Parse(RemoveDataSeparator(receiptData[2]), NumberStyles.HexNumber)
            };
      }

      private static string RemoveDataSeparator(string currentRow)
      {
        return currentRow.Replace(DeactivationReceiptDataSeparator, "");
      }

      internal static OfflineDeactivationReceipt CreateOfflineDeactivationReceipt(string activationKey, string umid, ulong ihpk)
      {
        using (var sha256 = SHA256.Create())
        {
          // ihpk is appended as decimal text, and the whole string is encoded as ASCII before
          // hashing.
          var hashInput = Salt + activationKey + umid + ihpk;
          var hash = sha256.ComputeHash(Encoding.ASCII.GetBytes(hashInput));

          var sb = new StringBuilder();
	        int i = 0;
	        while (i < hash.Length)
	        {
             if (i > 0)
             {
	            sb.Append(DeactivationReceiptDataSeparator);
	         }

	            // C# evaluates arguments left to right, so each pass formats hash bytes i to i+3
	            // as "XXXX-XXXX". The 32 hash bytes give eight groups joined by '-', 64 hex digits
	            // in all, matching the regex's middle group.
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

      internal static OfflineDeactivationReceipt CreateOfflineDeactivationReceipt(IProductLicense lic, ILicenseStore store)
      {
          return CreateOfflineDeactivationReceipt(lic.ActivationKey, GetUmid(lic,store), GetMultiActivationRowId(lic));
      }



      internal static bool IsOfflineDeactivationReceiptValid(OfflineDeactivationReceipt receipt, string umid, uint ihpk)
      {
        // The comparison is ordinal and case-sensitive on dashed strings, so the stored ReceiptId
        // must carry its dashes where the generator puts them. The hash uses the receipt's key as
        // stored, which parsing has uppercased.
        return CreateOfflineDeactivationReceipt(receipt.ActivationKey, umid, ihpk).ReceiptId.Equals(receipt.ReceiptId);
      }

      public bool ValidateReceipt(string deactivationReceiptPayload)
      {
        var receipts = ParseOfflineDeactivationReceipt(deactivationReceiptPayload);

        foreach (var receipt in receipts)
        {
          // Returns true as soon as one receipt has parsed; no hash is recomputed, and parse
          // errors propagate as exceptions.
          return true;
        }
        return false;
      }
    }
}
