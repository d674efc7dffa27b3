/*
 * Action filter that stops the action and answers 400 Bad Request with the model state errors when
 * model binding or validation failed.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace ValteMex.Orion.Diagnostics.WebApi.Validation
{
	public class ValidateModelAttribute : ActionFilterAttribute
	{
		public override void OnActionExecuting(HttpActionContext context)
		{
			if (!context.ModelState.IsValid)
			{
				// Setting Response here stops the pipeline before the action method runs.
				context.Response = context.Request.CreateErrorResponse(HttpStatusCode.BadRequest, context.ModelState);
			}
		}
	}
}
