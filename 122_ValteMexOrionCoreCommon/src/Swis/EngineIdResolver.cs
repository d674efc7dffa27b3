/*
 * Returns this engine's ID from EngineDAL, using null instead of 0 when no ID is found.
 */
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Swis.Contract.Interfaces;

namespace ValteMex.Orion.Core.Common.Swis
{
    class EngineIdResolver : IEngineIdResolver
    {
        #region IEngineIdResolver Members

        public int? GetEngineID()
        {
            int engineId = EngineDAL.GetMyEngineId();
			if (engineId != 0)
				return engineId;
            
            return null;
        }

        #endregion
    }
}
