/*
 * Base for boolean resolvers that test the installer file names stored under INSTALLEREXE and
 * OFFLINEEXE. Subclasses override GetValue and pass a condition to the three-argument overload,
 * which ignores the option's own value and logs each check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal abstract class FileNameValueResolver : ValueResolverBase<bool>
    {
        protected readonly Log log = new Log();

        private readonly List<string> DefaultKeys = new List<string>
        {
            "INSTALLEREXE",
            "OFFLINEEXE"
        };

        protected bool GetValue(string optionName, IDictionary<string, string> options, Func<string, bool> condition)
        {
            // True as soon as one file name meets the condition; when neither key is present the
            // result is false.
            var result = GetFileNames(options).Any(x => CheckFileName(x, condition));
            log.Debug($"FileNameValueResolver resolved {optionName} to: {result}");
            return result;
        }

        private IEnumerable<string> GetFileNames(IDictionary<string, string> options)
        {
            return options.Where(item => DefaultKeys.Contains(item.Key))
                .Select(option => option.Value);
        }

        private bool CheckFileName(string file, Func<string, bool> condition)
        {
            var fileName = Path.GetFileNameWithoutExtension(file);
            // Path.GetFileNameWithoutExtension returns null for a null path, so a null file value
            // counts as not matching and never reaches the condition.
            if (fileName == null)
            {
                return false;
            }
            var result = condition(fileName);
            log.Debug($"Filename: {fileName}. FileNameValueResolver result: {result}");
            return result;
        }
    }
}
