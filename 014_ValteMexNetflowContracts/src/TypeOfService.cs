/*
 * Describes a type-of-service entry by its ID, its name, and its DSCP in both text and byte form.
 * Clone returns an object but the class does not declare ICloneable.
 */
namespace ValteMex.Netflow.Contracts
{
    public class TypeOfService
    {
        public int ToSID { get; set; }
        public string Name { get; set; }
        public string DSCP { get; set; }
        public byte DSCPinByte { get; set; }

        /// <summary>
        /// Returns a new instance with all four values copied.
        /// </summary>
        public object Clone()
        {
            return new TypeOfService
            {
                ToSID = ToSID,
                Name = Name,
                DSCP = DSCP,
                DSCPinByte = DSCPinByte
            };
        }
    }
}
