/*
 * Registers Hangfire with in-memory storage and an in-process job server, and maps its dashboard
 * on the built app.
 */
using Hangfire;

namespace LANBERO.Application.HangFireEvents;

public static class HangFire
{
	public static void ConfigureHangfire(this IServiceCollection services, IConfiguration configuration)
	{
		services.AddHangfire(config => config.UseInMemoryStorage());
		services.AddHangfireServer();
	}

	public static void ConfigureHangFireJobs(WebApplication app) => app.UseHangfireDashboard();
}
