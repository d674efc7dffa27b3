/*
 * Applies validation attributes placed directly on action method parameters and records each
 * failure in the model state.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Web.Http.ModelBinding;

namespace ValteMex.Orion.Diagnostics.WebApi.Validation
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ValidateParametersAttribute : ActionFilterAttribute
	{
		public override void OnActionExecuting(HttpActionContext context)
		{
			// Each argument is looked up by its parameter name in the bound action arguments.
			foreach (var parameter in context.ActionDescriptor.GetParameters())
			{
				var argument = context.ActionArguments[parameter.ParameterName];
				EvaluateValidationAttributes(parameter, argument, context.ModelState);
			}
		}

		private void EvaluateValidationAttributes(HttpParameterDescriptor parameter, object argument,
			ModelStateDictionary modelState)
		{
			var validationAttributes = parameter.GetCustomAttributes<ValidationAttribute>();

			foreach (var validationAttribute in validationAttributes)
			{
				// Every attribute on the parameter is checked; each failure adds its own error
				// under the parameter name.
				var isError = !validationAttribute.IsValid(argument);
				if (!isError)
				{
					continue;
				}

				// This filter only adds errors to ModelState and never sets a response. Turning
				// these errors into a reply is left to later code that reads ModelState, such as
				// ValidateModelAttribute.
				modelState.AddModelError(parameter.ParameterName,
					validationAttribute.FormatErrorMessage(parameter.ParameterName));
			}
		}
	}
}
