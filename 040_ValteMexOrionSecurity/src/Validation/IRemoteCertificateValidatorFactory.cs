namespace ValteMex.Orion.Security.Validation
{
    /// <summary>
    /// Builds validators for remote server certificates from the default policy or from caller
    /// overrides.
    /// </summary>
    public interface IRemoteCertificateValidatorFactory
    {
        /// <summary>
        /// Policy used when CreateValidator is called without overrides.
        /// </summary>
        IRemoteCertificateValidationPolicy DefaultPolicy { get; }
        
        /// <summary>
        /// Create a certificate validator suiting all-around needs
        /// </summary>
        IRemoteCertificateValidator CreateValidator();

        /// <summary>
        /// Create a certificate validator with selectively overridden policies
        /// </summary>
        /// <param name="policyOverrides">A request for specific validation policies</param>
        IRemoteCertificateValidator CreateValidator(IRemoteCertificateValidationPolicy policyOverrides);
    }
}
