/*
 * Helpers for UMID strings. They trim brackets and convert between the Base64 and grouped forms by
 * parsing with one calculator and formatting with the other. They also check validity and escape
 * '|' in license text.
 */
using System;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Umid
{
    /// <summary>
    /// Provides set of UMID-related methods.
    /// </summary>
    static class UmidToolkit
    {
        #region static

        const string EscapeLicenseChar = "$";
        const string LicenseRecordsSeparatorChar = "|";

        const string ErrorMessageFormatInvalidUmid = "Invalid umid: {0}";

        /// <summary>
        /// Trims whitespace first, then any leading or trailing brackets, so ' [abc] ' gives 'abc',
        /// but '[ abc ]' keeps the inner spaces.
        /// </summary>
        public static string TrimAndRemoveBrackets(string umid)
        {
            return umid.Trim().Trim('[', ']');
        }

        public static string GetGroupedUmid(string umidClassic)
        {
            UmidCalculatorB64 umidCalculatorClassic = new UmidCalculatorB64();
            IUmidElements umidElements;
            if (umidCalculatorClassic.TryParse(umidClassic, out umidElements))
            {
                UmidCalculatorGrouped umidCalculatorGrouped = new UmidCalculatorGrouped();
                // The conversion clears the parsed random bytes from index 16 on, which only
                // touches this local parse result.
                return umidCalculatorGrouped.AsUmidString(UmidCalculatorGrouped.ConvertFromB64(umidElements));
            }
            else
                throw new ArgumentException(string.Format(ErrorMessageFormatInvalidUmid, umidClassic), nameof(umidClassic));
        }

        public static string GetClassicUmid(string umidGrouped)
        {
            UmidCalculatorGrouped umidCalculatorGrouped = new UmidCalculatorGrouped();
            IUmidElements umidElements;
            if (umidCalculatorGrouped.TryParse(umidGrouped, out umidElements))
            {
                UmidCalculatorB64 umidCalculatorClassic = new UmidCalculatorB64();
                return umidCalculatorClassic.AsUmidString(UmidCalculatorB64.ConvertFromGrouped(umidElements));
            }
            else
                throw new ArgumentException(string.Format(ErrorMessageFormatInvalidUmid, umidGrouped), nameof(umidGrouped));
        }

        public static bool IsUmidValid(string umid, out int? groupPosition, out int? errorPosition)
        {
            UmidCalculatorGrouped umidCalculator = new UmidCalculatorGrouped();
            umidCalculator.Parse(umid, out groupPosition, out errorPosition);
            // Validity rests only on the position index being null; the group index is returned
            // but not checked here.
            return errorPosition == null;
        }

        internal static string EscapeLicense(string license)
        {
            // Wraps the text in '$' and turns each '|' into '$', so 'a|b' becomes '$a$b$'.
            return EscapeLicenseChar + license.Replace(LicenseRecordsSeparatorChar, EscapeLicenseChar) + EscapeLicenseChar;
        }

        internal static string UnescapeLicense(string license)
        {
            // Only text framed by '$' is changed: every '$' becomes '|' and the outer two
            // characters are cut, so '$a$b$' gives 'a|b'.
            if (license.StartsWith(EscapeLicenseChar) && license.EndsWith(EscapeLicenseChar))
                return license.Replace(EscapeLicenseChar, LicenseRecordsSeparatorChar).Substring(1, license.Length - 2);
            else
                return license;
        }

        #endregion
    }
}
