/*
 * Builds the indication raised when an account is refused a view, carrying that view's name and
 * ID. The constructor accepts only the Orion_AccessDeniedLoadingView type and throws for any
 * other. The two property getters each add viewName and viewId: GetIndicationProperties adds them
 * to the base indication properties, and GetSourceInstanceProperties puts them in a new bag.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Indications
{
	/// <summary>
	/// Provides indication to SWIS in case when account tries to load view, which is not allowed.
	/// </summary>
	public class AccessDeniedLoadingViewIndication : Indication
	{
		private readonly string _viewName;
		private readonly int _viewId;

		/// <summary>
		/// The base constructor receives the account ID, and viewName is stored as given, including
		/// null.
		/// </summary>
		public AccessDeniedLoadingViewIndication(IndicationType indicationType, string accountId, int viewId, string viewName)
			: base(indicationType, accountId)
		{
			if (indicationType != Indications.IndicationType.Orion_AccessDeniedLoadingView)
			{
				throw new ArgumentException($"Invalid indication type {indicationType}.", nameof(indicationType));
			}

			_viewId = viewId;
			_viewName = viewName;
		}

		public override PropertyBag GetIndicationProperties()
		{
			var indicationProperties = base.GetIndicationProperties();
			indicationProperties.Add("viewName", _viewName);
			indicationProperties.Add("viewId", _viewId);
			return indicationProperties;
		}

		public override PropertyBag GetSourceInstanceProperties()
		{
			var sourceInstanceProperties = new PropertyBag();
			sourceInstanceProperties.Add("viewName", _viewName);
			sourceInstanceProperties.Add("viewId", _viewId);
			return sourceInstanceProperties;
		}
	}
}
