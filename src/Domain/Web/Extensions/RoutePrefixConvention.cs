/*
 * Prefixes the attribute route of every controller selector with one shared template.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace LANBERO.Domain.Web.Extensions;

public class RoutePrefixConvention(string prefix) : IApplicationModelConvention
{
	public void Apply(ApplicationModel application)
	{
		foreach (var selector in application.Controllers.SelectMany(c => c.Selectors))
		{
			var route = new AttributeRouteModel(new RouteAttribute(prefix));
			// A controller with no route gets the prefix alone; prefix api/v1 with Route("test")
			// combines to api/v1/test, and a controller template starting with / or ~/ keeps its
			// own route.
			selector.AttributeRouteModel = selector.AttributeRouteModel == null ? route : AttributeRouteModel.CombineAttributeRouteModel(route, selector.AttributeRouteModel);
		}
	}
}
