/*
 * Data-contract implementation of a module license filter, holding a module name and related
 * module names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Interfaces;

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract]
	public class ModuleLicenseFilter : IModuleLicenseFilter
	{
		[DataMember]
		public string Module { get; set; }

		[DataMember]
		public IEnumerable<string> RelatedModules { get; set; }

		/// <summary>
		/// Copies both values from any filter implementation; RelatedModules keeps the same
		/// enumerable reference rather than a copy of it.
		/// </summary>
		public ModuleLicenseFilter(IModuleLicenseFilter moduleLicenseFilter)
		{
			if (moduleLicenseFilter == null)
			{
				throw new ArgumentNullException("moduleLicenseFilter");
			}
			Module = moduleLicenseFilter.Module;
			RelatedModules = moduleLicenseFilter.RelatedModules;
		}

		/// <summary>
		/// Leaves both values null.
		/// </summary>
		public ModuleLicenseFilter()
		{
		}
	}
}
