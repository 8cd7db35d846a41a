/*
 * Named permission values; record equality compares Name, so new PermissionType("RBAC") equals
 * RBAC, and each Name matches its field name.
 */
namespace LANBERO.Shared.Enums;

public record PermissionType(string Name)
{
	public static readonly PermissionType SubscriptionManagement = new(nameof(SubscriptionManagement));
	public static readonly PermissionType UserManagement = new(nameof(UserManagement));
	public static readonly PermissionType RBAC = new(nameof(RBAC));
	public static readonly PermissionType SiteManagement = new(nameof(SiteManagement));
	public static readonly PermissionType SuperUser = new(nameof(SuperUser));
}
