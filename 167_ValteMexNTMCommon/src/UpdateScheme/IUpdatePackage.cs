/*
 * Holds an editable list of update steps and runs them together.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.Common.UpdateScheme
{
    public interface IUpdatePackage
    {
        List<IUpdate> Updates { get; set; }

        void ExecuteUpdates();
    }
}
