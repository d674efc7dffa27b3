/*
 * Contract supplying the texts shown in a credentials scene, namely its titles, step name, header,
 * watermark and contextual help with its link, plus the scene's order as an integer.
 */
namespace ValteMex.NTM.Client.NetworkScan
{
    public interface ICredentialsSceneUiSettingsProvider
    {
        string GetSceneTitle();
        string GetStepName();
        string GetHeaderTitle();
        string GetHeaderText();
        int GetOrder();
        string GetCredentialsName();
        string GetWaterMarkText();
        string GetContextualHelpText();
        string GetContextualHelpLinkText();
        string GetContextualHelpLinkData();
    }
}
