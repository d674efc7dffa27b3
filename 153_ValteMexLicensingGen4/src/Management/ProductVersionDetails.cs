/*
 * Reads and writes one product and license revision's AdditionalLicenseData through the store.
 * Every getter reloads the record, and every setter reloads it, changes one field, and writes the
 * whole record back. When no record exists, a fresh one is used instead.
 */
using System;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Management
{
	internal class ProductVersionDetails : IProductVersionDetailsInternal
	{
		private readonly ILicenseStore _store;
		private readonly string _productName;
		private readonly int _licenseRevision;

		public ProductVersionDetails(ILicenseStore store, string productName, int licenseRevision)
		{
			_store = store;
			_productName = productName;
			_licenseRevision = licenseRevision;
		}

		private AdditionalLicenseData Current()
		{
			return _store.GetAdditionalLicenseData(_productName, _licenseRevision)
			       ?? new AdditionalLicenseData();
		}

		public Version Version
		{
			get
			{
				return Current().ProductVersion;
			}

			set
			{
				var data = Current();
				// A version with major and minor both 0 only fills an empty slot: with 2.1 stored,
				// setting 0.0.5 keeps 2.1. A null value is stored as 0.0.0.0.
				if (value != null && value.Major == 0 && value.Minor == 0)
					data.ProductVersion = data.ProductVersion ?? value;
				else
					data.ProductVersion = value ?? new Version(0, 0, 0, 0);
				_store.UpdateAdditionalLicenseData(_productName, _licenseRevision, data);
			}
		}

		public DateTime? Rtm
		{
			get
			{
				var dt = Current().ProductRtmDate;
				// MinValue and MaxValue act as "no date" and come back as null.
				if (dt == DateTime.MaxValue || dt == DateTime.MinValue)
					return null;
				return dt;
			}

			set
			{
				// Assigning null is ignored, so a stored RTM date cannot be cleared this way.
				if (!value.HasValue)
					return;
				var data = Current();
				data.ProductRtmDate = value.Value;
				_store.UpdateAdditionalLicenseData(_productName, _licenseRevision, data);
			}
		}

		public int? LicenseTemplateId
		{
			get
			{
				return Current().LicenseTemplateId;
			}

			set
			{
				var data = Current();
                data.LicenseTemplateId = value;
                _store.UpdateAdditionalLicenseData(_productName, _licenseRevision, data);
            }
		}
	}
}
