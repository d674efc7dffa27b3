/*
 * Declares four asynchronous sends of evaluation lead information: the default send, a send for
 * one product id, a send for all products, and a resend of failed messages.
 */
namespace ValteMex.Administration.Registration
{
    using System.Threading.Tasks;

    public interface IEvaluationInformationSender
    {
        Task SendEvaluationLeadInfo();
        Task SendEvaluationLeadInfoForProduct(string productId);
        Task SendEvaluationLeadInfoForAllProducts();
        Task ResendFailedEvaluationLeadInfoMessages();
    }
}
