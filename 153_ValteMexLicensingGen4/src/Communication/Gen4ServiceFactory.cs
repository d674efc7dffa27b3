using System;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Larw;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Communication
{
    /// <summary>
    /// Opens WCF channels to the licensing web service. The address is the setting
    /// SW_LICENSING_ENDPOINT (environment); without it no channel can be opened.
    /// </summary>
    internal class Gen4ServiceFactory : IGen4ServiceFactory
    {
        internal const string EndpointSetting = "SW_LICENSING_ENDPOINT";

        public IGen4Service GetChannel(IProxyConfig config, bool reliableService = true, bool eatExceptions = true)
        {
            return new Gen4Service(config, eatExceptions);
        }

        public void Dispose()
        {
        }
    }

    internal class Gen4Service : IGen4Service
    {
        private static readonly Log _log = new Log();
        private readonly ChannelFactory<ILicensingGen3Webservice> _factory;
        private readonly ILicensingGen3Webservice _channel;
        private readonly bool _eatExceptions;

        public Exception LastError { get; set; }

        public Gen4Service(IProxyConfig config, bool eatExceptions)
        {
            _eatExceptions = eatExceptions;
            try
            {
                var address = Environment.GetEnvironmentVariable(Gen4ServiceFactory.EndpointSetting);
                if (string.IsNullOrEmpty(address))
                    throw new LicenseFrameworkException($"No licensing web service address is set ({Gen4ServiceFactory.EndpointSetting}).", ErrorCode.NetworkUnableToConnect);
                var binding = new BasicHttpBinding(address.StartsWith("https", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
                config?.ConfigureBinding(binding);
                _factory = new ChannelFactory<ILicensingGen3Webservice>(binding, new EndpointAddress(address));
                config?.ConfigureCredential(_factory.Credentials.UserName);
                _channel = _factory.CreateChannel();
            }
            catch (Exception ex) when (_eatExceptions)
            {
                LastError = ExceptionHelper.ConvertToLicensingException(ex);
                _log.Warn("Unable to open licensing web service channel.", ex);
            }
        }

        private T Call<T>(Func<ILicensingGen3Webservice, T> call) where T : class
        {
            if (_channel == null)
                return null;
            try
            {
                return call(_channel);
            }
            catch (Exception ex) when (_eatExceptions)
            {
                LastError = ExceptionHelper.ConvertToLicensingException(ex);
                _log.Warn("Licensing web service call failed.", ex);
                return null;
            }
        }

        private async Task<T> CallAsync<T>(Func<ILicensingGen3Webservice, Task<T>> call) where T : class
        {
            if (_channel == null)
                return null;
            try
            {
                return await call(_channel).ConfigureAwait(false);
            }
            catch (Exception ex) when (_eatExceptions)
            {
                LastError = ExceptionHelper.ConvertToLicensingException(ex);
                _log.Warn("Licensing web service call failed.", ex);
                return null;
            }
        }

        public LicenseActivationGen3Response ActivateLicenses(LicenseActivationGen3Request activationRequest) => Call(c => c.ActivateLicenses(activationRequest));
        public Task<LicenseActivationGen3Response> ActivateLicensesAsync(LicenseActivationGen3Request activationRequest) => CallAsync(c => c.ActivateLicensesAsync(activationRequest));
        public LicenseResetGen3Response ResetLicenses(LicenseResetGen3Request resetRequest) => Call(c => c.ResetLicenses(resetRequest));
        public Task<LicenseResetGen3Response> ResetLicensesAsync(LicenseResetGen3Request resetRequest) => CallAsync(c => c.ResetLicensesAsync(resetRequest));
        public LicenseStatusGen3Response CheckLicenseStatus(LicenseStatusGen3Request statusRequest) => Call(c => c.CheckLicenseStatus(statusRequest));
        public Task<LicenseStatusGen3Response> CheckLicenseStatusAsync(LicenseStatusGen3Request statusRequest) => CallAsync(c => c.CheckLicenseStatusAsync(statusRequest));
        public LicenseDetailGen3Response GetLicenseDetails(LicenseDetailGen3Request detailRequest) => Call(c => c.GetLicenseDetails(detailRequest));
        public Task<LicenseDetailGen3Response> GetLicenseDetailsAsync(LicenseDetailGen3Request detailRequest) => CallAsync(c => c.GetLicenseDetailsAsync(detailRequest));
        public UpdateContactDetailsGen3Response UpdateRegistrationContactDetails(UpdateContactDetailsGen3Request request) => Call(c => c.UpdateRegistrationContactDetails(request));
        public Task<UpdateContactDetailsGen3Response> UpdateRegistrationContactDetailsAsync(UpdateContactDetailsGen3Request request) => CallAsync(c => c.UpdateRegistrationContactDetailsAsync(request));
        public PingResponse Ping(PingRequest request) => Call(c => c.Ping(request));
        public Task<PingResponse> PingAsync(PingRequest request) => CallAsync(c => c.PingAsync(request));

        public void Dispose()
        {
            try
            {
                (_channel as ICommunicationObject)?.Abort();
                _factory?.Abort();
            }
            catch (Exception ex)
            {
                _log.Debug("Closing licensing web service channel failed.", ex);
            }
        }
    }
}
