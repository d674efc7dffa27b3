/*
 * Wraps an API reply as either parsed content with optional extra data, such as login session
 * cookies, or an ErrorModel; Successful is true exactly when Error is null.
 */
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models
{
    public class Result<TContentType> where TContentType : class
    {
        public TContentType ResultContent { get; }
        public ErrorModel Error { get; }
        public object ExtraData { get; }

        public bool Successful => (Error == null);

        public Result(TContentType resultContent, object extraData = null)
        {
            ResultContent = resultContent;
            ExtraData = extraData;
        }

        public Result(ErrorModel errorModel)
        {
            Error = errorModel;
        }
    }
}
