/*
 * Creates silent configuration builders through Create.
 */
namespace ValteMex.Administration.CentralizedUpgrade
{
    internal interface IFalconSilentConfigurationBuilderFactory
    {
        IFalconSilentConfigurationBuilder Create();
    }
}
