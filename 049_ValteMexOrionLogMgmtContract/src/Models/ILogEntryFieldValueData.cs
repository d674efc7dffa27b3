/*
 * Field value keyed by a short field ID, with a DoNotPersist flag.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models
{
	public interface ILogEntryFieldValueData
	{
		short LogEntryFieldId { get; set; }

		FieldValue Value { get; set; }

		bool DoNotPersist { get; set; }
	}
}
