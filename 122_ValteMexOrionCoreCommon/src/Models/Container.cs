/*
 * Serializable description of a container: identity, owner, status calculation, polling options, a
 * parent link and the definitions that select its members. Most members are plain auto-properties,
 * but Frequency enforces a lower bound and MemberDefinitions is created on first access.
 * CustomProperties has no DataMember attribute, so data-contract serialization leaves it out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract(Name = "Container", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[Serializable]
	public class Container
	{
		private string owner = "Core";

		private List<ContainerMemberDefinition> members;

		private int frequency;

		private bool pollingEnabled = true;

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

		[DataMember]
		public int StatusCalculator { get; set; }

		[DataMember]
		public string RollupType { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public int Frequency
		{
			get
			{
				// Clamped on both read and write, so an unset field (0) still reads as 60; setting
				// 30 stores 60, while setting 300 stores 300.
				return Math.Max(frequency, 60);
			}
			set
			{
				frequency = Math.Max(value, 60);
			}
		}

		[DataMember]
		public int Status { get; set; }

		[DataMember]
		public bool PollingEnabled
		{
			get
			{
				return pollingEnabled;
			}
			set
			{
				pollingEnabled = value;
			}
		}

		[DataMember]
		public DateTime LastChanged { get; set; }

		[DataMember]
		public string DetailsUrl { get; set; }

		[DataMember]
		public string Entity { get; set; }

		[DataMember]
		public List<ContainerMemberDefinition> MemberDefinitions
		{
			get
			{
				// Created lazily so callers can add definitions without a null check; the property
				// has no setter, so the list instance is never replaced from outside.
				if (members == null)
				{
					members = new List<ContainerMemberDefinition>();
				}
				return members;
			}
		}

		[DataMember]
		public Container Parent { get; set; }

		[DataMember]
		public string ValteMexSiteName { get; set; }

		[DataMember]
		public int ValteMexSiteId { get; set; }

		[DataMember]
		public string Uri { get; set; }

		public Dictionary<string, object> CustomProperties { get; set; }
	}
}
