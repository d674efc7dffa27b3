/*
 * Declares one method that runs a string query and reduces its response to a bool.
 */
namespace ValteMex.Administration.DataProviders.Common
{
    public interface IOrionRepository
    {
        bool GetConditionQueryResponse(string query);
    }
}
