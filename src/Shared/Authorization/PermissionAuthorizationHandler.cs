/*
 * Succeeds a permission requirement when the user holds any permission claim listed in it, with
 * case-sensitive matching; otherwise the requirement stays unmet.
 */
using Microsoft.AspNetCore.Authorization;

namespace LANBERO.Shared.Authorization;

public class PermissionAuthorizationHandler : AuthorizationHandler<PermissionRequirement>
{
	protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, PermissionRequirement requirement)
	{
		if (context.User.HasClaim(c => c.Type == "permission" && requirement.Permissions.Contains(c.Value)))
			context.Succeed(requirement);
		return Task.CompletedTask;
	}
}
