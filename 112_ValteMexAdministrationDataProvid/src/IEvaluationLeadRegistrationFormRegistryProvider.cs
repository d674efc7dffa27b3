/*
 * Declares three registry operations for the registration form: store an option, read a key value
 * as a string, and mark it finished.
 */
namespace ValteMex.Administration.DataProviders
{
    public interface IEvaluationLeadRegistrationFormRegistryProvider
    {
        void StoreLeadInfoOption();

        string GetRegFormKeyValue();

        void SetRegFormFinished();
    }
}
