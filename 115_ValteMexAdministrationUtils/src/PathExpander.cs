/*
 * Expands locations written as [FolderName] or [FolderName]\rest into absolute paths by resolving
 * the bracketed name as an Environment.SpecialFolder. A location with no bracketed part is
 * returned unchanged, and an unknown name throws ArgumentException.
 */
using ValteMex.Administration.Utils.Logger;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ValteMex.Administration.Utils
{
    public class PathExpander : IPathExpander
    {
        public string ExpandPath(string location)
        {
            var regex = new Regex(@"\[(.+)\]");
            // The file pattern is checked first because it also captures the trailing path. For
            // example, "[CommonApplicationData]\App\x.log" gives group 1 "CommonApplicationData"
            // and group 2 "App\x.log". Neither pattern is anchored and .+ is greedy, so any text
            // before the first '[' is dropped.
            var regexSpecificFile = new Regex(@"\[(.+)\]\\(.*)");

            var match = regex.Match(location);
            var matchSpecificFile = regexSpecificFile.Match(location);

            string specialFolderString;
            string specificFile = string.Empty;
            if (matchSpecificFile.Success)
            {
                specialFolderString = matchSpecificFile.Groups[1].Value;
                specificFile = matchSpecificFile.Groups[2].Value;
            }
            else if (match.Success)
            {
                specialFolderString = match.Groups[1].Value;
            }
            else
            {
                // string starts without specialfolder prefix so just return it
                return location;
            }

            if (Enum.TryParse(specialFolderString, ignoreCase: true, result: out Environment.SpecialFolder specialFolder))
            {
                // Parsing ignores case. With no trailing part, specificFile is empty and
                // Path.Combine returns the folder path alone.
                return Path.Combine(Environment.GetFolderPath(specialFolder), specificFile);
            }
            else
            {
                throw new ArgumentException($"{specialFolderString} is not a valid special folder name");
            }            
        }
    }
}
