using System;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Documents schema element.
    /// </summary>
    public class Documentation
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="Documentation"/> class.
        ///</summary>
        ///<param name="summary"></param>
        /// <exception cref="ArgumentNullException">The input summary is a null reference.</exception>
        public Documentation(string summary)
        {
            // Null is refused, so Summary and ToString never return null.
            Summary = summary ?? throw new ArgumentNullException("summary");
        }

        /// <summary>
        /// Gets the summary, the human readable description of what the schema element represents.
        /// </summary>
        public string Summary { get; }

        ///<summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        ///</summary>
        ///<returns>
        ///A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        ///</returns>
        ///<filterpriority>2</filterpriority>
        public override string ToString()
        {
            return this.Summary;
        }
    }
}
