/*
 * Contract for adding derived claims to an authenticated user.
 */
using System.Security.Claims;

namespace LANBERO.PresentationShared.Services;

public interface ICustomClaims
{
	void AddClaims(ClaimsPrincipal user);
}
