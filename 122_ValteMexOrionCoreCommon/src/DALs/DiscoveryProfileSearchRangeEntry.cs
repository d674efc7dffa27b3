/*
 * Maps rows of the DiscoveryProfileSearchRanges table, each holding a begin address, an end
 * address and a profile ID. Static methods read ranges for a profile and insert new ones. Delete
 * removes the row matching all three fields. Rows are loaded through UpdateData, and ADO.NET
 * helpers from BaseEntry run the SQL. Every public member that touches the table is marked
 * obsolete with error set, so code that calls them does not compile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class DiscoveryProfileSearchRangeEntry : BaseEntry
	{
		public string StartAddress { get; private set; }
		public string EndAddress { get; private set; }
		public int ProfileID { get; private set; }

		private DiscoveryProfileSearchRangeEntry()
			: base()
		{
			StartAddress = IPAddress.None.ToString();
			EndAddress = StartAddress;
			ProfileID = 0;
		}

		[Obsolete("This method belongs to old discovery process.", true)]
		public static DiscoveryProfileSearchRangeEntry GetSearchRange(string startAddr, string endAddr, int profileID)
		{
			var sr = new DiscoveryProfileSearchRangeEntry();

			return sr;
		}

		[Obsolete("This method belongs to old discovery process.", true)]
		public static ICollection<DiscoveryProfileSearchRangeEntry> GetSearchRangesByProfile(int profileID)
		{
			var table = ExecuteDataTable("SELECT BeginAddress, EndAddress, ProfileID FROM DiscoveryProfileSearchRanges WHERE ProfileID = @ProfileID", new SqlParameter("@ProfileID", profileID));
			ICollection<DiscoveryProfileSearchRangeEntry> results = new List<DiscoveryProfileSearchRangeEntry>();
			// A null table yields an empty list, never null.
			if (table == null) return results;

			foreach (DataRow row in table.Rows)
			{
				var dprEntry = new DiscoveryProfileSearchRangeEntry();
				dprEntry.UpdateData(row);
				results.Add(dprEntry);
			}

			return results;
		}

		[Obsolete("This method belongs to old discovery process.", true)]
		public static DiscoveryProfileSearchRangeEntry Insert(string startAddr, string endAddr, int profileID)
		{
			if (startAddr == null) { throw new ArgumentNullException("startaddr"); }
			// addr is only a parse target; both addresses are stored as the strings the caller
			// passed in.
			IPAddress addr;
			if(!IPAddress.TryParse(startAddr, out addr))
				{
					throw new ArgumentException("Value could not be parsed as an IP Address.", "startaddr");
				}

			if (endAddr == null) { throw new ArgumentNullException("endaddr"); }
			if(!IPAddress.TryParse(endAddr, out addr))
			{
				throw new ArgumentException("Value could not be parsed as an IP Address.", "endaddr");
			}

			var rows = ExecuteNonQuery("INSERT INTO DiscoveryProfileSearchRanges " +
									"(BeginAddress, EndAddress, ProfileID) " +
									"VALUES (@Begin, @End, @ProfileID)", new SqlParameter("@Begin", startAddr), new SqlParameter("@End", endAddr), new SqlParameter("@ProfileID", profileID));

			// Null signals that no row was inserted; on success the returned entry mirrors the
			// inserted values.
			if (rows == 0)
				return null;

			return new DiscoveryProfileSearchRangeEntry {ProfileID = profileID, StartAddress = startAddr, EndAddress = endAddr};
		}

		[Obsolete("This method belongs to old discovery process.", true)]
		public bool Delete()
		{
			// The row is matched on all three stored values, so an entry whose fields differ from
			// the table deletes nothing and returns false.
			var rows = ExecuteNonQuery("DELETE FROM DiscoveryProfileSearchRanges WHERE BeginAddress = @Start AND EndAddress = @End AND ProfileID = @ProfileID", new SqlParameter("@Start", StartAddress), new SqlParameter("@End", EndAddress), new SqlParameter("@ProfileID", ProfileID));
			return rows > 0;
		}

		protected override void UpdateData(DataRow dbData)
		{
			if (dbData == null) { throw new ArgumentNullException("dbData"); }

			// The direct casts require BeginAddress and EndAddress to be strings and ProfileID an
			// int; a NULL column throws.
			StartAddress = (string)dbData["BeginAddress"];
			EndAddress = (string)dbData["EndAddress"];
			ProfileID = (int)dbData["ProfileID"];
		}
	}
}
