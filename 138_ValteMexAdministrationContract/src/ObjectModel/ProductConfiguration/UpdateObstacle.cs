/*
 * Holds two texts about something blocking an update, a Reason and a Hint, both settable and
 * unchecked.
 */
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Administration.Contract.ObjectModel.ProductConfiguration
{
    [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "Properties are not getting cast as fields")]
    public sealed class UpdateObstacle
    {
        public string Reason { get; set; }
        public string Hint { get; set; }
    }
}
