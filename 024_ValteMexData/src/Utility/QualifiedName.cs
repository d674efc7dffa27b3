/*
 * Dotted name built from separate parts, with indexed access to each part; the joined text is
 * computed on the first ToString call and reused after that.
 */
namespace ValteMex.Data.Utility
{
    internal sealed class QualifiedName
    {
        private readonly string[] parts;
        private string whole;

        internal QualifiedName(params string[] parts)
        {
            ArgumentCheck.NotNull(parts, "parts");

            this.parts = parts;
        }

        public override string ToString()
        {
            // For the parts "dbo" and "Orders" this yields "dbo.Orders"; with no parts it yields
            // an empty string.
            return whole ?? (whole = string.Join(".", parts));
        }

        internal int Length
        {
            get
            {
                return this.parts.Length;
            }
        }

        internal string this[int index]
        {
            get
            {
                return this.parts[index];
            }
        }
    }
}
