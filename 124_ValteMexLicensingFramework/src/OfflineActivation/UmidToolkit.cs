/*
 * Offers conversion between the Base64 and grouped machine id forms, a grouped-form validity
 * check, and escaping of license text that contains the record separator. Each conversion parses
 * with one calculator, casts to the other and formats with its ToString.
 */
using System;

namespace ValteMex.Licensing.Framework.OfflineActivation
{
  public static class UmidToolkit
  {
    internal const string EscapeLicenseChar = "$";
    internal const string LicenseRecordsSeparatorChar = "|";

    internal const string ErrorMessageFormatInvalidUmid = "Invalid umid: {0}";

    public static string TrimAndRemoveBrackets(string umid)
    {
      // Strips surrounding whitespace, then any run of '[' and ']' at either end; a null umid
      // throws NullReferenceException.
      return umid.Trim().Trim(new[] {'[', ']'});
    }

    public static string GetGroupedUmid(string umidClassic)
    {
      var classic = new UmidCalculatorB64();
      if (classic.TryParse(umidClassic))
        return ((UmidCalculatorGrouped)classic).ToString();
      // Any parse failure surfaces as ArgumentException naming the input.
      throw new ArgumentException(string.Format(ErrorMessageFormatInvalidUmid, umidClassic), "umidClassic");
    }

    public static string GetClassicUmid(string umidGrouped)
    {
      var grouped = new UmidCalculatorGrouped();
      if (grouped.TryParse(umidGrouped))
        return ((UmidCalculatorB64)grouped).ToString();
      throw new ArgumentException(string.Format(ErrorMessageFormatInvalidUmid, umidGrouped), "umidGrouped");
    }

    public static bool IsUmidValid(string umid, out int? groupPosition, out int? errorPosition)
    {
      UmidCalculatorGrouped umidCalculatorGrouped = new UmidCalculatorGrouped();
      umidCalculatorGrouped.Parse(umid,out groupPosition,out errorPosition);
      // Returns true when the parser leaves errorPosition null; otherwise both outs carry the
      // decoder's error location.
      return !errorPosition.HasValue;
    }

    internal static string EscapeLicense(string license)
    {
      // Every '|' becomes '$' and the result is wrapped in '$', so "a|b" becomes "$a$b$".
      return "$" + license.Replace(LicenseRecordsSeparatorChar, EscapeLicenseChar) + "$";
    }

    internal static string UnescapeLicense(string license)
    {
      if (license.StartsWith("$") && license.EndsWith("$"))
      {
        // Every '$', the two wrappers included, becomes '|', then the first and last characters
        // are cut: "$a$b$" becomes "|a|b|" and then "a|b". Text without both wrappers is returned
        // unchanged.
        return license.Replace(EscapeLicenseChar, LicenseRecordsSeparatorChar).Substring(1,license.Length-2);
      }

      return license;
    }

    internal enum UmidFormat
    {
      B64,
      Grouped,
    }
  }
}
