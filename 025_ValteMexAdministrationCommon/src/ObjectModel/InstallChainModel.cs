using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// The ordered install chain of an update path.
    /// </summary>
    public class InstallChainModel
    {
        public IEnumerable<InstallChainItem> InstallChain { get; set; } = Enumerable.Empty<InstallChainItem>();

        public override string ToString()
        {
            return string.Join(", ", InstallChain);
        }
    }
}
