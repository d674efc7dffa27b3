namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Represents necessary activation details. Derived class adds
    /// primary contact information for the activated product.
    /// </summary>
    public class ActivationDetails : ActivationParameters
    {
        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>The first name.</value>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>The last name.</value>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        /// <value>The email address.</value>
        public string EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        /// <value>The phone number.</value>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the HTTP proxy details.
        /// </summary>
        /// <value>The HTTP proxy details.</value>
        public HttpProxyDetails Proxy { get; set; }
    }
}
