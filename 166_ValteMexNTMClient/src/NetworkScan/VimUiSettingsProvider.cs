/*
 * Gives fixed text for the VMware credentials scene of the discovery wizard. Titles, header,
 * credential name, watermark and help text come from localized resources. The step name and help
 * link key are literal strings.
 */
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.NetworkScan
{
	internal class VimUiSettingsProvider : ICredentialsSceneUiSettingsProvider
	{
		public string GetSceneTitle()
		{
			return Resources.LSGUICODE_IB0_17;
		}

		public string GetStepName()
		{
			return "vmWareCredLab";
		}

		public string GetHeaderTitle()
		{
			return Resources.LSGUICODE_IB0_17;
		}

		public string GetHeaderText()
		{
			return Resources.LSGUICODE_IB0_19;
		}

		public int GetOrder()
		{
			// A constant 2 is returned as this scene's order value.
			return 2;
		}

		public string GetCredentialsName()
		{
			return Resources.LSGUICODE_VB0_106;
		}

		public string GetWaterMarkText()
		{
			return Resources.LSGUICODE_VB0_107;
		}

		public string GetContextualHelpText()
		{
			return Resources.LSGUICODE_PR_5;
		}

		public string GetContextualHelpLinkText()
		{
			return Resources.LSGUICODE_PR_6;
		}

		public string GetContextualHelpLinkData()
		{
			// The help link data is a fixed key, while the link text shown beside it is localized.
			return @"vmwarecreds";
		}

	}
}
