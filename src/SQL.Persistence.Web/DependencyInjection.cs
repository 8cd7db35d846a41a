/*
 * Registers the persistence context with one shared dbo-schema DbConfig that includes this
 * assembly's entity configurations, and leaves the provider to the caller.
 */
using Microsoft.EntityFrameworkCore;
using SQL.Persistence;

namespace LANBERO.SQL.Persistence.Web;

public static class DependencyInjection
{
	public static IServiceCollection AddPersistenceServices(this IServiceCollection services, Action<DbConfig, DbContextOptionsBuilder<DbContextBase>> configureDb)
	{
		var config = new DbConfig("dbo");
		config.AddAssemblies(typeof(DependencyInjection).Assembly);
		services.AddSingleton(config);
		// The cast holds because AddDbContext<DbContextBase> builds a
		// DbContextOptionsBuilder<DbContextBase>.
		services.AddDbContext<DbContextBase>(options => configureDb(config, (DbContextOptionsBuilder<DbContextBase>)options));
		return services;
	}
}
