/*
 * Declares the persistent license repository contract: initialize, load, save and validate
 * repository data, plus self-destruct, exposing current data and initialization and
 * security-policy flags.
 */
namespace ValteMex.Orion.Licensing.Store
{
    internal interface IPersistentLicenseRepository
    {
        LicenseRepositoryData Current { get; }

        bool InitializedFromEmptyRepository { get; }

        bool Initialized { get; }

        bool IsSecurityPolicySatisfied { get; }

        bool Initialize();

        bool Save(LicenseRepositoryData licenseData);

        bool Load();

        void SelfDestruct();

        bool ValidateRepository();

        void SetSecurityPolicyFailed();
    }
}
