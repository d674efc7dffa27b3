/*
 * Reads and stores a Guid identifier through GetId and SetId.
 */
using System;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface IOipIdPersistanceProvider
    {
        Guid GetId();

        void SetId(Guid value);
    }
}
