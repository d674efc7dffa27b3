using ValteMex.NTM.Data.Models;

namespace ValteMex.NTM.Data.DAL.Contracts
{
    public interface IMapDetailsDataAccessor
    {
        /// <summary>
        ///     Gets map details from the database.
        /// </summary>
        MapDetails GetMapDetails();

        /// <summary>
        ///     Stores the given <paramref name="mapDetails" /> in the database.
        /// </summary>
        void StoreMapDetails(MapDetails mapDetails);

        /// <summary>
        /// Removes all stored map details.
        /// </summary>
        void Clear();

        /// <summary>
        /// Used to change map details that are already stored, alongside StoreMapDetails.
        /// </summary>
        void UpdateMapDetails(MapDetails mapDetails);
    }
}
