/*
 * Looks up interface type text by ifType, and vendor data by OID or vendor name.
 */
namespace ValteMex.Orion.Core.Common.DALs;

public interface IDiscoveryDatabaseDAL
{
	string GetInterfaceTypeName(int ifType);

	string GetInterfaceTypeDescription(int ifType);

	string GetVendor(string oid);

	int? GetCategory(string oid);

	int GetEnterpriseID(string vendorName);
}
