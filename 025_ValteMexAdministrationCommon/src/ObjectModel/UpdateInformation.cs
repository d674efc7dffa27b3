/*
 * Aggregates an overall update status, a list of update messages and the products with their
 * updates.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.ObjectModel
{
    public class UpdateInformation
    {
        public UpdateInformationStatus Status { get; set; }
        public IList<UpdateMessage> UpdateMessages { get; set; }
        public ProductWithUpdatesModel[] Products { get; set; }
    }
}
