/*
 * Describes one table column by its name and its ColumnType.
 */
namespace ValteMex.Database.Shared.Models
{
    public interface IColumnDefinition
    {
        string Name { get; }
        ColumnType Type { get; }
    }
}
