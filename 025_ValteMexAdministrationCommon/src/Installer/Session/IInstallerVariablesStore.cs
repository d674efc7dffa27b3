/*
 * Store of named string variables offering set, get, a null-returning get, contains and a
 * read-only listing. ReplaceVariables takes a template string and returns a string.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Installer.Session
{
    public interface IInstallerVariablesStore
    {
        void SetVariable(string name, string value);
        string GetVariable(string name);
        string GetVariableOrNull(string name);
        string ReplaceVariables(string template);
        bool Contains(string key);
        IReadOnlyDictionary<string, string> GetAllVariables();
    }
}
