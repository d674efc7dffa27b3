/*
 * Describes a rule that selects container members: either a named entity or, when Definition
 * starts with "filter:", a dynamic query. The derived properties read Definition and the optional
 * full name to pick the reported entity and decide visibility. A shared static instance describes
 * the dynamic-query entity using localized names.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract(Name = "ContainerMemberDefinition", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[Serializable]
	public class ContainerMemberDefinition
	{
		public const string DynamicQueryEntity = "DynamicQuery";

		public static readonly ContainerMemberDefinition DynamicQueryDefinition = new ContainerMemberDefinition
		{
			EntityName = Strings.Resources.LIBCODE_TM0_9,
			EntityNamePlural = Strings.Resources.LIBCODE_VS0_1,
			Entity = "DynamicQuery"
		};

		[DataMember]
		private string fullName;

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string MemberName { get; set; }

		[DataMember]
		public int MemberStatus { get; set; }

		[DataMember]
		public string Definition { get; set; }

		[DataMember]
		public string Entity { get; set; }

		[DataMember]
		public int ContainerID { get; set; }

		[DataMember]
		public string Expression { get; set; }

		[DataMember]
		public string FromClause { get; set; }

		[DataMember]
		public string EntityName { get; set; }

		[DataMember]
		public string EntityNamePlural { get; set; }

		public string FullMemberName
		{
			get
			{
				// Falls back to MemberName when no full name was set; IsVisible reads the raw
				// field, so this fallback alone does not make a definition visible.
				if (fullName == null)
				{
					return MemberName;
				}
				return fullName;
			}
			set
			{
				fullName = value;
			}
		}

		public string EntityOrDynamicQuery
		{
			get
			{
				if (!IsDynamicQuery)
				{
					return Entity;
				}
				return "DynamicQuery";
			}
		}

		/// <summary>
		/// Prefix test that ignores case; a null Definition throws NullReferenceException here and
		/// in every property that calls this.
		/// </summary>
		public bool IsDynamicQuery => Definition.StartsWith("filter:", StringComparison.InvariantCultureIgnoreCase);

		public bool IsVisible
		{
			get
			{
				// Dynamic queries are always visible; other definitions only when a non-empty full
				// name was set.
				if (!IsDynamicQuery)
				{
					return !string.IsNullOrEmpty(fullName);
				}
				return true;
			}
		}

		public override string ToString()
		{
			return $"{{Entity={Entity}, Definition={Definition}, Name={MemberName}}}";
		}
	}
}
