using System.Collections.Generic;

namespace ValteMex.Pluggability.Contract
{
    ///<summary>
    ///  The IDirectedAcyclicGraph interface which is the ability to produce a topological sort from the objects that it
    ///  observes.
    ///</summary>
    ///<remarks>
    ///  For more information on topological sorting see
    ///  https://en.wikipedia.org/wiki/Topological_sorting.
    ///</remarks>
    public interface IDirectedAcyclicGraph<TObject>
    {
        ///<summary>
        ///  Produce a topological sort from the observed objects to the objects of interest.
        ///</summary>
        ///<returns>
        ///  Returns the objects of interest in the order of the topological sort.
        ///</returns>
        ///<remarks>
        ///  For more information on topological sorting see
        ///  https://en.wikipedia.org/wiki/Topological_sorting.
        ///</remarks>
        IEnumerable<TObject> SortTopologically(IEnumerable<TObject> objectsOfInterest);
    }
}
