/*
 * Extracts the brace-wrapped variable names in a formula: "{a}+{b}*{a}" gives a and b, duplicates
 * dropped. "{ x}" is skipped because the first character after "{" must be a word character.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.ActiveDiagnostics.NPM.UnDP.Helpers
{
    public class FormulaParser
    {
        public IEnumerable<string> Parse(string formula)
        {
            List<string> uniqueNames = new List<string>();
            var pattern = @"\{(\w[^\}]*)\}";
            foreach (Match formulaVariable in Regex.Matches(formula, pattern))
            {
                uniqueNames.Add(formulaVariable.Groups[1].Value);
            }

            return uniqueNames.Distinct();
        }
    }
}
