/*
 * Organization id and name pair, marked Serializable so serializers that require that attribute
 * accept it.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	[Serializable]
	public class Organization
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}
}
