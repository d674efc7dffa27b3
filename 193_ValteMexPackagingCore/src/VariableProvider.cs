using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValteMex.Packaging.Contract;
using System.Web;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Utility class replacing variables in the text
    /// </summary>
    public class VariableProvider : IVariableReplacement, IVariableProvider
    {
        /// <summary>
        /// Regex with group for variable matching
        /// </summary>
        private readonly Regex regex;

        /// <summary>
        /// Used to store variables
        /// </summary>
        private readonly Dictionary<string, string> variables;

        /// <summary>
        /// Creates a new variable replacement instance with varible character defined by the parameter.
        /// Maps the variables to corresponding values
        /// </summary>
        /// <param name="variableCharacter">character denoting variables</param>
        /// <param name="variables">variable mapping</param>
        /// <returns>new instance of IVariableReplacement</returns>
        public static IVariableReplacement Create(char variableCharacter, IDictionary<string, string> variables)
        {
            return new VariableProvider(variableCharacter, variables);
        }

        /// <summary>
        /// Creates instance of variables with '$' variable character and 
        /// given set of variables.
        /// </summary>
        /// <param name="variables">Variables to operate with</param>
        public VariableProvider(IDictionary<string, string> variables)
            : this('$', variables)
        {

        }

        /// <summary>
        /// Creates instance of provider with defined variable character
        /// and variables
        /// </summary>
        /// <param name="variableCharacter">character denoting variables</param>
        /// <param name="variables">variables to work with</param>
        private VariableProvider(char variableCharacter, IDictionary<string, string> variables)
        {
            ParameterCheck.IsNotNull(variables, "variables", "Variable list is invalid.");

            // With '$' the pattern matches "$(Name)", where the name holds letters, digits, dots
            // and underscores; for example "$(Install.Dir)\bin" matches the name "Install.Dir".
            regex = new Regex(string.Format(@"\{0}\(([\._a-zA-Z0-9]+)\)", variableCharacter));

            // Variables are copied, so names are looked up ignoring case and later changes to the
            // caller's dictionary are not seen.
            this.variables = new Dictionary<string, string>(variables, StringComparer.OrdinalIgnoreCase);
        }

        public Maybe<string> GetVariableValue(string variable)
        {
            string result;
            if (variables.TryGetValue(variable, out result))
            {
                return Maybe.Some(result);
            }

            return Maybe.None<string>();
        }

        /// <summary>
        /// Gets variables managed by this provider
        /// </summary>
        /// <returns>Variables stored</returns>
        public IDictionary<string, string> GetVariables()
        {
            // Returns the internal dictionary itself, so changes made through it affect later
            // lookups.
            return variables;
        }

        /// <summary>
        /// Replaces variables in given text
        /// </summary>
        /// <param name="inputString">text to replace variables in</param>
        /// <returns>Text with filled variables</returns>
        /// <exception cref="System.ArgumentException">Variable not found</exception>
        public string Replace(string inputString)
        {
            // URL decoding runs after substitution, so encoded sequences in variable values are
            // decoded too; for example "%20" becomes a space and "+" becomes a space.
            return HttpUtility.UrlDecode(regex.Replace(inputString, MatchReplace));
        }

        private string MatchReplace(Match value)
        {
            string varName = value.Groups[1].Value;
            Maybe<string> replace = GetVariableValue(varName);

            if (replace.IsNone)
            {
                // Any unknown variable in the text makes the whole Replace call fail instead of
                // leaving the placeholder in place.
                throw new ArgumentException("Cannot find given variable.", varName);
            }

            return replace.Value;
        }

        public override string ToString()
        {
            return "Variables: " + variables.Count;
        }
    }
}
