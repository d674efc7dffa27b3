/*
 * Carries the outcome of fetching organizations as a data contract named TestConnectionResult. It
 * holds an error state and an optional list of organizations. Success is computed from ErrorState
 * and is not a DataMember, so it is never serialized; readers derive it from the transmitted
 * ErrorState.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	[DataContract(Namespace = Strings.ServiceNamespace, Name = "TestConnectionResult")]
	public class OrganizationsResult
	{
		/// <summary>
		/// Used for failures: Organizations stays null.
		/// </summary>
		public OrganizationsResult(GetOrganizationsErrorState errorState) :
			this(errorState, null)
		{
		}

		public OrganizationsResult(GetOrganizationsErrorState errorState, IEnumerable<Organization> organizations)
		{
			ErrorState = errorState;
			// A null sequence leaves Organizations null rather than empty; anything else is copied
			// into a new List through ToList.
			if (organizations != null)
			{
				Organizations = organizations.ToList();
			}
		}

		/// <summary>
		/// True only for ErrorState None; any other state, for example ApiKeyEmpty, gives false.
		/// </summary>
		public bool Success
		{
			get { return ErrorState == GetOrganizationsErrorState.None; }
		}

		[DataMember]
		public GetOrganizationsErrorState ErrorState { get; private set; }

		[DataMember]
		public List<Organization> Organizations { get; private set; }
	}

	/// <summary>
	/// None is the zero value, so a default or unset error state counts as success.
	/// </summary>
	public enum GetOrganizationsErrorState
	{
		None,
		ApiKeyEmpty,
		/// <summary>
		/// No response from rate limiter
		/// </summary>
		NoResponse,
		ApiProxyError
	}
}
