/*
 * Adds the route prefix convention to MVC, so every controller gets the prefix.
 */
using Microsoft.AspNetCore.Mvc;

namespace LANBERO.Domain.Web.Extensions;

public static class RoutePrefixExtensions
{
	public static void UseGeneralRoutePrefix(this MvcOptions options, string prefix) => options.Conventions.Add(new RoutePrefixConvention(prefix));
}
