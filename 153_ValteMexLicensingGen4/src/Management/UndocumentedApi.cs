using System;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Management
{
	/// <summary>
	/// <para>This is an undocumented API that can be used by internal embedders for configuration or replacement of the internal behavior.</para>
	/// </summary>
	public class UndocumentedApi : IUndocumented
	{
		/// <summary>
		/// Gets or sets a function that determines the potential RTM bypassability of a license.
		/// </summary>
		/// <remarks>
		/// Set and get the value as a '<see cref="Func{T, TResult}"/>(<see cref="ILicenseDetail"/>, <see cref="bool"/>)'.
		/// </remarks>
		public const string SettingRtmBypass = "rtm.bypass";

		/// <summary>
		/// Gets or sets the date used in determining RTM bypassability.
		/// </summary>
		/// <remarks>
		/// Set and get the value as a <see cref="DateTime" />.
		/// </remarks>
		public const string SettingRtmBypassDate = "rtm.bypass.date";

		/// <summary>
		/// Gets or sets The governing license store to use.
		/// </summary>
		/// <remarks>
		/// Set the value as an instance of a new <see cref="IPrimaryStore"/>.
		/// </remarks>
		public const string SettingStoreHandler = "store.handler";

		private readonly ILicenseServices _wrapper;
		public UndocumentedApi(ILicenseServices wrapper)
		{
			_wrapper = wrapper;
		}

		/// <summary>
		/// <para>
		/// Sets a setting using expected values for the setting. The <paramref name="name"/> passed in is assumed to
		/// adhere to one of the string constants prefaced with "Setting". The following values are supported:
		/// </para>
		/// <list type="table">
		///   <listheader>
		///     <term>name</term>
		///     <description> - expected value</description>
		///   </listheader>
		///   <item>
		///     <term><see cref="SettingStoreHandler"/></term>
		///     <description> - an <see cref="IPrimaryStore"/> instance to load as primary licensing store</description>
		///   </item>
		///   <item>
		///     <term><see cref="SettingRtmBypass"/></term>
		///     <description> - a <see cref="Func{T, TResult}"/><c>(</c><see cref="ILicenseDetail"/>, <see cref="bool"/><c>)</c> instance to delegate as handler for RTM-bypassibility inquiries</description>
		///   </item>
		///   <item>
		///     <term><see cref="SettingRtmBypassDate"/></term>
		///     <description> - a <see cref="DateTime"/> for behavior that requires date context, defaulting to <c>DateTime.Now</c></description>
		///   </item>
		/// </list>
		/// </summary>
		/// <param name="name">The case-insensitive name of the setting to set.</param>
		/// <param name="value">The value to set on the configuration.</param>
		/// <returns><c>true</c> if the setting is recognized and the value can be set; <c>false</c> otherwise</returns>
		public bool Set<T>(string name, T value)
		{
			// Names are lower-cased before matching, and the Setting constants are all lower case,
			// so matching ignores case; a null name falls through to false.
			name = (name ?? string.Empty).ToLowerInvariant();
			switch (name)
			{
				case SettingRtmBypass:
					// The generic type must match exactly; a value of a derived or compatible
					// delegate type is rejected here.
					if (typeof(T) != typeof(Func<ILicenseDetail, bool>))
						return false;
					var rtmStore = _wrapper.GetService<ILicenseStore>();
					// When the primary store has no internal settings the value is dropped but
					// true is still returned, so true only means the name and type were accepted.
					if (rtmStore.PrimaryStore.InternalSettings != null)
						rtmStore.PrimaryStore.InternalSettings.IsRtmBypassableDelegate = value as Func<ILicenseDetail, bool>;
					return true;
				case SettingRtmBypassDate:
					if (typeof(T) != typeof(DateTime))
						return false;
					var rtmDateStore = _wrapper.GetService<ILicenseStore>();
					if (rtmDateStore.PrimaryStore.InternalSettings != null)
						rtmDateStore.PrimaryStore.InternalSettings.RtmBypassDate = (DateTime)(object)value;
					return true;
				case SettingStoreHandler:
					// Unlike the other settings, any type assignable to IPrimaryStore is accepted;
					// the result comes from SetDefaultStore on a new service source.
					if (!typeof(IPrimaryStore).IsAssignableFrom(typeof(T)))
						return false;
					var source = new LicenseServiceSource();
					return source.SetDefaultStore(value as IPrimaryStore);
				default:
					return false;
			}
		}

	    /// <summary>
        /// <para>
        /// Gets an object from a runtime settings configuration. The return value is returned typed as a function argument is not provided
        /// (nor supported).
        /// </para>
        /// <para>
        /// The following values are supported for retrieval:
        /// </para>
        /// <list type="table">
        ///   <listheader>
        ///     <term>name</term>
        ///     <description> - expected return value</description>
        ///   </listheader>
        ///   <item>
        ///     <term><see cref="SettingRtmBypass"/></term>
        ///     <description> - a <see cref="Func{T, TResult}"/>of<c>(</c><see cref="ILicenseDetail"/>, <see cref="bool"/><c>)</c> delegating as a handler to inquiries for RTM-bypassibility</description>
        ///   </item>
        ///   <item>
        ///     <term><see cref="SettingRtmBypassDate"/></term>
        ///     <description> - a <see cref="DateTime"/> for behavior that requires a date backdrop, defaulting to <c>DateTime.Now</c></description>
        ///   </item>
        /// </list>
        /// </summary>
        /// <param name="name">The case-insensitive name of the actor to fetch and return wrapped in an <see cref="object" />.</param>
        /// <returns><c>null</c> if the setting is not recognized; the value otherwise</returns>
        public T Get<T>(string name)
		{
			// The store handler setting can only be set, not read; asking for it returns
			// default(T) like any unknown name.
			name = (name ?? string.Empty).ToLowerInvariant();
			switch (name)
			{
				case SettingRtmBypass:
					// A type mismatch or missing internal settings also returns default(T), so
					// null or DateTime.MinValue cannot be told apart from an unset value.
					if (typeof(T) != typeof(Func<ILicenseDetail, bool>))
						return default(T);
					var rtmStore = _wrapper.GetService<ILicenseStore>();
					if (rtmStore.PrimaryStore.InternalSettings != null)
						return (T)(object)rtmStore.PrimaryStore.InternalSettings.IsRtmBypassableDelegate;
					return default(T);
				case SettingRtmBypassDate:
					if (typeof(T) != typeof(DateTime))
						return default(T);
					var rtmDateStore = _wrapper.GetService<ILicenseStore>();
					if (rtmDateStore.PrimaryStore.InternalSettings != null)
						return (T)(object)rtmDateStore.PrimaryStore.InternalSettings.RtmBypassDate;
					return default(T);
				default:
					return default(T);
			}
		}
	}
}
