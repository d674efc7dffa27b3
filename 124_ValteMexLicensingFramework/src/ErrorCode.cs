namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Specifies all possible errors that can be returned by this library.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// There was no error.
        /// </summary>
        Success = 0,
        /// <summary>
        /// A specified parameter was not valid.
        /// </summary>
        InvalidParameters,
        /// <summary>
        /// Error when signing a license blob.
        /// </summary>
        SigningError,
        /// <summary>
        /// Cannot find any licenses.
        /// </summary>
        LicenseNotFound,
        /// <summary>
        /// Specified licensable product was not found.
        /// </summary>
        ProductNotFound,
        /// <summary>
        /// Cannot check out license for given product.
        /// </summary>
        CannotCheckOutLicense,
        /// <summary>
        /// Error when licensable product checks installed licenses.
        /// </summary>
        LicenseCheckError,
        /// <summary>
        /// There are multiple issues with licensing. This can happen when a license problem is detected on few servers simultaneously.
        /// </summary>
        LicenseIssue,
        /// <summary>
        /// Email address in the license and in the binary does not match.
        /// </summary>
        LicenseCompanyMismatch,
        /// <summary>
        /// Cyrillic characters are not allowed in the license data.
        /// </summary>
        CyrillicCharactersNotAllowed,
        /// <summary>
        /// The constraint specified for a license feature was not valid.
        /// </summary>
        InvalidFeatureConstraint,
        /// <summary>
        /// The constraint specified for a license type was not valid.
        /// </summary>
        InvalidLicenseType,
        /// <summary>
        /// Invalid format was associated with check-out parameter name, value or type.
        /// </summary>
        InvalidLicenseCheckoutParameter,
        /// <summary>
        /// Invalid license data file attribute.
        /// </summary>
        InvalidLicenseDataAttribute,
        /// <summary>
        /// Invalid license data version.
        /// </summary>
        InvalidLicenseDataVersion,
        /// <summary>
        /// Error while serializing license to string.
        /// </summary>
        SerializationError,
        /// <summary>
        /// More than one license keys was found.
        /// </summary>
        DuplicateKeyName,
        /// <summary>
        /// Value of one or more license feature was unexpectedly large.
        /// </summary>
        ValueTooLarge,
        /// <summary>
        /// License is N/A.
        /// </summary>
        InvalidLicense,
        /// <summary>
        /// License has insufficient number of parts.
        /// </summary>
        InvalidNumberOfLicenseParts,
        /// <summary>
        /// License is unattended (has not beed signed yet).
        /// </summary>
        LicenseIsUnattended,
        /// <summary>
        /// License has no parent license.
        /// </summary>
        LicenseIsCumulative,
        /// <summary>
        /// License contains no information about company/customer name.
        /// </summary>
        LicenseIsCompanyless,
        /// <summary>
        /// License contains no registration key.
        /// </summary>
        LicenseHasNoRegistrationKey,
        /// <summary>
        /// Licensable product accepts only licenses without registration key.
        /// </summary>
        LicenseMustNotContainRegistrationKey,
        /// <summary>
        /// License contains no information about license type.
        /// </summary>
        LicenseHasNoLicenseType,
        /// <summary>
        /// One or more of license required features was not found.
        /// </summary>
        LicenseRequiredFeatureNotFound,
        /// <summary>
        /// One or more of license required features had unexpected value.
        /// </summary>
        LicenseRequiredFeatureInvalid,
        /// <summary>
        /// License has no expiration date.
        /// </summary>
        LicenseDoesNotHaveExpirationDate,
        /// <summary>
        /// License is expired.
        /// </summary>
        LicenseIsExpired,
        /// <summary>
        /// License is valid up to later date.
        /// </summary>
        LicenseExceedsMaxExpirationDateLimit,
        /// <summary>
        /// The licensed product has not been issued.
        /// </summary>
        LicenseProductHasNotBeenIssued,
        /// <summary>
        /// Error while searching for a license in registry.
        /// </summary>
        RegistryError,
        /// <summary>
        /// License is not issued for specified customer.
        /// </summary>
        LicenseIsNotIssuedForCustomer,
        /// <summary>
        /// The feature value of a license did not match the time zone constraint.
        /// </summary>
        LicenseIsNotIssuedForTimeZone,
        /// <summary>
        /// License contains no checksum or the checksum is invalid.
        /// </summary>
        LicenseChecksumIsMissingOrInvalid,
        /// <summary>
        /// License contains bad check-sum, and the check-sum cannot be corrected.
        /// </summary>
        LicenseIsCorrupted,
        /// <summary>
        /// Licensable product's version does not satisfy license's version constraint.
        /// </summary>
        LicenseExpectsLowerVersion,
        /// <summary>
        /// Licensable product's version does not satisfy license's version constraint.
        /// </summary>
        LicenseExpectsHigherOrSameVersion,
        /// <summary>
        /// Licensable product's version does not satisfy license's version constraint.
        /// </summary>
        LicenseExpectsHigherVersion,
        /// <summary>
        /// Current product's language does not satisfy license's language constraint.
        /// </summary>
        LicenseLanguageDoesNotMatch,
        /// <summary>
        /// Licensable product is running in 32-bit mode, but license doesn't have this restriction.
        /// </summary>
        LicenseMismatchingBitnessRestriction,
        /// <summary>
        /// Number of specified devices was exceeded.
        /// </summary>
        DeviceCountExceeded,
        /// <summary>
        /// Number of specified users was exceeded.
        /// </summary>
        UserCountExceeded,
        /// <summary>
        /// Number of licensable product instances found in a network was exceeded.
        /// </summary>
        ProductInstanceCountExceeded,
        /// <summary>
        /// Users' account name must not contain white spaces (such as tabulator and space).
        /// </summary>
        InvalidUsernameFormat,
        /// <summary>
        /// Computer was supposed to be disconnected from a network, but it was.
        /// </summary>
        NotDisconnected,
        /// <summary>
        /// LAN is a DHCP, but the license is restricted to static IP range.
        /// </summary>
        LanIsDynamic,
        /// <summary>
        /// LAN has an different address range than the license is restricted to.
        /// </summary>
        LanMismatchesLicense,
        /// <summary>
        /// Website is not operated in a farm.
        /// </summary>
        NotInFarm,
        /// <summary>
        /// Active license is a standard one, but trial one is required.
        /// </summary>
        LicenseIsNotTrial,
        /// <summary>
        /// Active license is a trial one, but standard one is required.
        /// </summary>
        LicenseIsNotStandard,
        /// <summary>
        /// Online activation of an evaluation license is no longer supported.
        /// </summary>
        LicenseIsNoLongerGeneratedOnline,
        /// <summary>
        /// License is not readable for current user profile.
        /// </summary>
        LicenseNotReadable,
        /// <summary>
        /// License contains registration key which is not valid for evaluation license.
        /// </summary>
        LicenseCannotHaveRegistrationKeyAsAsEvaluation,
        /// <summary>
        /// Primary license from which this could be evaluated has expired.
        /// </summary>
        MainLicenseExpired,
        /// <summary>
        /// Primary license from which this could be evaluated has wrong issuer.
        /// </summary>
        MainLicenseWrongIssuer,
        /// <summary>
        /// Primary license from which this could be evaluated has wrong process name.
        /// </summary>
        MainLicenseWrongProcessName,
        /// <summary>
        /// Primary license from which this could be evaluated has wrong product id.
        /// </summary>
        MainLicenseWrongProductId,
        /// <summary>
        /// Primary license from which this could be evaluated has wrong registration key.
        /// </summary>
        MainLicenseWrongRegistrationKey,
        /// <summary>
        /// Primary license from which this could be evaluated has wrong license version.
        /// </summary>
        MainLicenseWrongLicenseVersion,
        /// <summary>
        /// Current version of product does not support evaluation license generation.
        /// </summary>
        ProductDoesNotSupportEval,
        /// <summary>
        /// Remote computer could not be queried because it does not respond to request.
        /// </summary>
        RemoteComputerNotResponding,
        /// <summary>
        /// Community server (BPA, WIntellibackup, ...) does not contain expected value.
        /// </summary>
        CommunityServerResponseIsMissingRequiredData,
        /// <summary>
        /// Community server (BPA, WIntellibackup, ...) has responded with unexpected HTML response.
        /// </summary>
        CommunityServerResponseIsInvalid,
        /// <summary>
        /// License contains feature above the maximum value supported.
        /// </summary>
        TooBigFeature,
        /// <summary>
        /// Community server (BPA, WIntellibackup, ...) does not contain any expected customization values.
        /// </summary>
        CommunityServerResponseIsMissingAllCustomizationData,
        /// <summary>
        /// Specified server was not found.
        /// </summary>
        ServerNotFound,
        /// <summary>
        /// License server and product license do not match and online activation was not allowed.
        /// </summary>
        OnlineActivationFailed
    }
}
