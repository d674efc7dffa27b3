namespace ValteMex.Common.Security
{
    /// <summary>
    /// An endpoint address of a named kind; two addresses are equal when kind and text match.
    /// </summary>
    public abstract class EndpointAddressBase
    {
        public string AddressType { get; private set; }

        protected EndpointAddressBase(string addressType)
        {
            AddressType = addressType;
        }

        public override bool Equals(object obj)
        {
            var other = obj as EndpointAddressBase;
            return other != null && other.AddressType == AddressType && other.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
