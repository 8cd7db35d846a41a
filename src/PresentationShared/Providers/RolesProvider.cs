/*
 * Reads the permissions configured for a role under Roles:{role}, or an empty array if none are
 * set.
 */
namespace LANBERO.PresentationShared.Providers;

public class RolesProvider(IConfiguration configuration)
{
	public string[] GetPermissions(string role) => configuration.GetSection($"Roles:{role}").Get<string[]>() ?? [];
}
