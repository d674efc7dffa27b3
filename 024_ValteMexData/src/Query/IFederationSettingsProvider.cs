/* THIS CODE WAS AUTO-GENERATED.  DO NOT EDIT.
 * Any modifications made to this file will be lost when the
 * code is regenerated. */

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Settings for query engine federation
    /// </summary>
    public interface IFederationSettingsProvider
    {
		/// <summary>
		/// Determines if remote uri's are subject to api federation.
		/// </summary>
		bool FederationEnabled { get; }

	}
}
