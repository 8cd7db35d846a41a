/*
 * Registers MediatR and every request and notification handler found in this assembly.
 */
namespace LANBERO.Application.Web;

public static class DependencyInjection
{
	public static IServiceCollection AddWebApplicationServices(this IServiceCollection services) =>
		services.AddMediatR(config => config.RegisterServicesFromAssembly(typeof(DependencyInjection).Assembly));
}
