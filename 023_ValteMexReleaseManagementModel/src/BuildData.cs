/*
 * Holds the SwisSchemas names of a build; Clone gives the copy its own array, and null stays null.
 */
using System.Linq;
using Newtonsoft.Json;

namespace ValteMex.ReleaseManagement.Model
{
    public class BuildData
    {
        public string[] SwisSchemas { get; set; }

        internal BuildData Clone()
        {
            return new BuildData()
            {
                SwisSchemas = SwisSchemas?.ToArray()
            };
        }
    }
}
