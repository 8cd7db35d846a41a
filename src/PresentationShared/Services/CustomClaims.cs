/*
 * Turns the user's role claims into permission claims, added as one extra identity that the
 * permission handler finds through the principal.
 */
using System.Security.Claims;
using LANBERO.PresentationShared.Providers;

namespace LANBERO.PresentationShared.Services;

public class CustomClaims(RolesProvider rolesProvider) : ICustomClaims
{
	public void AddClaims(ClaimsPrincipal user)
	{
		// Permissions shared by two roles appear twice, and a user with no roles still gets an
		// empty identity.
		var permissions = user.FindAll(ClaimTypes.Role).SelectMany(role => rolesProvider.GetPermissions(role.Value));
		user.AddIdentity(new ClaimsIdentity(permissions.Select(permission => new Claim("permission", permission))));
	}
}
