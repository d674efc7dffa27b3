/*
 * Holds the whole ancillary store document that is serialized to JSON: store-wide values plus one
 * record for each serial.
 */
using System;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Store
{
	internal class FileAncillaryStoreSettings
	{
		public DateTime? EarliestTamperDate { get; set; }

		public int? LicenseCheckFrequency { get; set; }

		public DateTime? LastAccessMarker { get; set; }

		public byte[] StoreHash { get; set; }

		public string DefaultSymmetricAlgorithm { get; set; }

		/// <summary>
		/// The Algorithm inside this object is replaced on read by DefaultSymmetricAlgorithm.
		/// </summary>
		public AncillaryEncData SymmetricDetails { get; set; }

		public bool? OnlineCheckingDisabled { get; set; }

		public DateTime? LastContactInfoDate { get; set; }

		public UserDetailsData LastContactDetails { get; set; }

		public string MasterCustomerId { get; set; }

		/// <summary>
		/// Keyed by the serial string that GetContainer gets from
		/// LicenseContainerReference.AsString.
		/// </summary>
		public Dictionary<string, FileAncillaryStoreLicenseSettings> Licenses { get; set; }
	}
}
