/*
 * Property-level attribute, limited to one per property, carrying a display caption and an
 * optional format provider.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public sealed class NetworkObjectDisplayAttribute : Attribute
	{
		private string _caption;

		private IFormatProvider _formatProvider;

		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				// Null and empty captions alike are refused with ArgumentNullException.
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("value", "Caption can not be empty");
				}
				_caption = value;
			}
		}

		public IFormatProvider FormatProvider
		{
			get
			{
				return _formatProvider;
			}
			set
			{
				_formatProvider = value;
			}
		}
	}
}
