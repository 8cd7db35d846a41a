/*
 * Registers response compression services with their default settings.
 */
namespace LANBERO.Infrastructure;

public static class DependencyInjection
{
	public static IServiceCollection AddInfrastructureServices(this IServiceCollection services) => services.AddResponseCompression();
}
