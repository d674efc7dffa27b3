namespace ValteMex.NTM.Data.Models
{
    /// <summary>Defines the data types of Custom Properties used in the map files.</summary>
    public enum CustomPropertyType
    {
        /// <summary>
        /// Values are numbered in order from zero, so inserting or reordering members changes the
        /// stored numbers.
        /// </summary>
        String = 0,
        Integer,
        Float,
        Boolean,
        DateTime
    }
}
