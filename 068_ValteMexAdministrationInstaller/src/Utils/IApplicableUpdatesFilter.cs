/*
 * Declares two filters that take the same inputs, the installed products and the update
 * candidates, and each return a sequence of suggested applicable updates; one is for hotfix
 * updates and the other for product updates, so callers pick one by update kind.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session.ProductConfiguration;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Installer.Utils
{
	public interface IApplicableUpdatesFilter
	{
		IEnumerable<SuggestedApplicableUpdate> GetHotfixApplicableUpdates(ICollection<ProductModel> installedProducts, ICollection<IUpdateCandidate> updateCandidates);

		IEnumerable<SuggestedApplicableUpdate> GetProductApplicableUpdates(ICollection<ProductModel> installedProducts, ICollection<IUpdateCandidate> updateCandidates);
	}
}
