/*
 * Checks a warning level and an error level typed into two text boxes, and returns false with a
 * message for the first rule that fails. A radio list chooses whether the error level must be
 * above the warning level or below it.
 */
using System.Web.UI.WebControls;

namespace ValteMex.Orion.Core.Web.Helpers
{
    public static class ThresholdHelper
    {
        public static bool ValidateThresholds(TextBox warningLevel, TextBox errorLevel, RadioButtonList reverseThresholdSelection, out string errorMessage)
        {
            errorMessage = string.Empty;
            var warningValueString = warningLevel.Text;
            var errorValueString = errorLevel.Text;
            // If either box is empty, nothing is checked and the method returns true with an empty
            // message.
            if (!string.IsNullOrEmpty(warningValueString) && !string.IsNullOrEmpty(errorValueString))
            {
                // Only a selected value of exactly "1" means reversed. Any other value, including
                // no selection, keeps the error level above the warning level.
                var reversedThresholds = reverseThresholdSelection.SelectedValue == "1";
                double warningLevelValue;
                double errorLevelValue;
                if (!double.TryParse(warningValueString, out warningLevelValue))
                {
                    errorMessage = "Gauge Warning Level Value must be correct double value";
                    return false;
                }
                if (!double.TryParse(errorValueString, out errorLevelValue))
                {
                    errorMessage = "Gauge Error Level Value must be correct double value";
                    return false;
                }
                // Equal values fail in either order. For example, warning 80 and error 90 pass in
                // normal order but fail when reversed.
                if (!reversedThresholds && warningLevelValue >= errorLevelValue)
                {
                    errorMessage = "Gauge Error Level must be greater than Warning Level";
                    return false;
                }
                if (reversedThresholds && warningLevelValue <= errorLevelValue)
                {
                    errorMessage = "Gauge Warning Level must be greater than Error Level";
                    return false;
                }
            }
            return true;
        }
    }
}
