/*
 * Authorization requirement listing permissions, any one of which satisfies it.
 */
using Microsoft.AspNetCore.Authorization;

namespace LANBERO.Shared.Authorization;

public class PermissionRequirement(string[] permissions) : IAuthorizationRequirement
{
	public string[] Permissions => permissions;
}
