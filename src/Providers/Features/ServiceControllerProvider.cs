/*
 * Narrows MVC controller discovery: a type must pass the default controller test, and its full
 * name must contain none of the namespace fragments given at construction.
 */
using System.Reflection;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;

namespace LANBERO.Web.Providers.Features;

public class ServiceControllerProvider : ControllerFeatureProvider
{
	public const string CLIENT_CONTROLLER = "Web.Controllers.Clients";
	public const string USER_CONTROLLER = "Web.Controllers.Users";
	public const string ORGANISATION_CONTROLLER = "Web.Controllers.Organisations";
	readonly string[] controllerNameSpaces;

	public ServiceControllerProvider(params string[] fullNames) => controllerNameSpaces = fullNames;

	protected override bool IsController(TypeInfo typeInfo)
	{
		if (!base.IsController(typeInfo))
			return false;
		// A controller whose full type name contains a listed entry is left out.
		if (controllerNameSpaces.Any(typeInfo.FullName!.Contains))
			return false;

		return true;
	}
}
