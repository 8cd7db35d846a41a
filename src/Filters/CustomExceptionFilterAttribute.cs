/*
 * Maps exceptions from controller actions to ProblemDetails responses, with the status chosen by
 * exception type.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace LANBERO.Web.Filters;

public class CustomExceptionFilterAttribute : ExceptionFilterAttribute
{
	public override void OnException(ExceptionContext context)
	{
		// Patterns also match subclasses, so ArgumentNullException gives 400; any unmatched
		// exception gets 500 with a fixed title instead of its message.
		var (status, title) = context.Exception switch
		{
			ArgumentException e => (StatusCodes.Status400BadRequest, e.Message),
			KeyNotFoundException e => (StatusCodes.Status404NotFound, e.Message),
			UnauthorizedAccessException e => (StatusCodes.Status403Forbidden, e.Message),
			_ => (StatusCodes.Status500InternalServerError, "An unexpected error occurred.")
		};
		context.Result = new ObjectResult(new ProblemDetails { Status = status, Title = title }) { StatusCode = status };
		context.ExceptionHandled = true;
	}
}
