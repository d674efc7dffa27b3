/*
 * Pairs a detector factory method with the description that identifies it.
 */
namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces
{
    public interface INtmDuplicateDetectorGenerator
    {
        INtmDuplicateDetector Generate();

        string Description { get; }
    }

}
