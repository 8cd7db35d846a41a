/*
 * Exposes the current request's HttpContext statically; Current is null until UseStaticHttpContext
 * runs and outside a request.
 */
namespace LANBERO.PresentationShared.Extensions;

public static class StaticHttpContext
{
	static IHttpContextAccessor? accessor;

	public static HttpContext? Current => accessor?.HttpContext;

	public static void UseStaticHttpContext(this WebApplication app) => accessor = app.Services.GetRequiredService<IHttpContextAccessor>();
}
