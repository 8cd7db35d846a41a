/*
 * Expands an authenticated user's roles into permission claims before the next step; it must run
 * after authentication has set User.
 */
using LANBERO.PresentationShared.Services;

namespace LANBERO.PresentationShared.Middlewares;

public class CustomClaimsMiddleware(RequestDelegate next)
{
	public Task InvokeAsync(HttpContext context, ICustomClaims customClaims)
	{
		if (context.User.Identity?.IsAuthenticated == true)
			customClaims.AddClaims(context.User);
		return next(context);
	}
}
