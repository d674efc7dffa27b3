/*
 * Describes one installer wizard page with a title, template, button text, header flag, sort order
 * and a visibility rule evaluated against an installation session. Only the DataMember properties
 * are serialized. Order and the visibility delegate stay on the instance that built the page.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.ObjectModel
{
	[DataContract]
	public class InstallerPage
	{
		/// <summary>
		/// This field is not a data member, so a deserialized copy holds null here and IsVisible
		/// returns false.
		/// </summary>
		private readonly Func<IInstallationSession, bool> isVisibleFunc;

		[DataMember]
		public string url
		{
			get;
			private set;
		}

		[DataMember]
		public string Title
		{
			get;
			private set;
		}

		[DataMember]
		public string TemplateUrl
		{
			get;
			private set;
		}

		[DataMember]
		public string NextText
		{
			get;
			private set;
		}

		[DataMember]
		public bool HideHeaderTitle
		{
			get;
			private set;
		}

		public int Order
		{
			get;
			private set;
		}


		public InstallerPage(int order, string title, string nextText, string templateUrl, Func<IInstallationSession, bool> isVisibleFunc, bool hideHeaderTitle = false)
		{
			this.Order = order;
			// The url comes from escaping the title. For example, "Select Products" becomes
			// "Select%20Products". A null title makes EscapeUriString throw.
			this.url = Uri.EscapeUriString(title);
			this.Title = title;
			this.TemplateUrl = templateUrl;
			this.NextText = nextText;
			this.isVisibleFunc = isVisibleFunc;
			this.HideHeaderTitle = hideHeaderTitle;
		}

		public InstallerPage(int order, string title, string templateUrl, Func<IInstallationSession, bool> isVisibleFunc)
		{
			this.Order = order;
			this.url = Uri.EscapeUriString(title);
			this.Title = title;
			this.TemplateUrl = templateUrl;
			// This overload fixes the button text to "Next" and leaves HideHeaderTitle false.
			this.NextText = "Next";
			this.isVisibleFunc = isVisibleFunc;
		}

		[SuppressMessage("ReSharper", "MemberCanBeMadeStatic.Global")]
		public virtual bool IsVisible(IInstallationSession installationSession)
		{
			// A null delegate and a false result both hide the page.
			return isVisibleFunc?.Invoke(installationSession) == true;
		}
	}
}
