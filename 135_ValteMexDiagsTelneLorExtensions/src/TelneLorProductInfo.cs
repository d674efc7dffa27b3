/*
 * Supplies TelneLor product metadata by overriding two ProductInfo properties: plugin keys made of
 * a null entry followed by "TelneLor", and one assembly folder taken from this assembly's file
 * location. Each property builds a new array on every read.
 */
using System.Collections.Generic;
using System.Reflection;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diags.TelneLor.Extensions
{
    public class TelneLorProductInfo : ProductInfo
    {
        /// <summary>
        /// The first element is null, so any code enumerating these keys must tolerate null
        /// entries.
        /// </summary>
        public override IEnumerable<string> PluginKeys => new string[]
                                                          {
                                                              null,
                                                              "TelneLor"
                                                          };

        /// <summary>
        /// GetExecutingAssembly is the assembly holding this class, so the folder follows wherever
        /// this extension's file was loaded from.
        /// </summary>
        public override IEnumerable<string> InstalledAssemblyFolders => new[]
                                                                        {
                                                                            System.IO.Path
                                                                                  .GetDirectoryName(Assembly
                                                                                                        .GetExecutingAssembly()
                                                                                                        .Location)
                                                                        };
    }
}
