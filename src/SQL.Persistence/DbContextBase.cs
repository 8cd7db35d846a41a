/*
 * EF Core context whose model comes from an injected DbConfig; it attaches the registered save
 * interceptors and swaps in the config-aware model cache key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace SQL.Persistence;

public class DbContextBase(DbContextOptions<DbContextBase> options, DbConfig config, IEnumerable<ISaveChangesInterceptor> interceptors) : DbContext(options)
{
	internal DbConfig Config => config;

	protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
	{
		if (interceptors != null)
			optionsBuilder.AddInterceptors(interceptors);
		// Without this, EF would cache one model per context type and reuse it across different
		// DbConfig instances.
		optionsBuilder.ReplaceService<IModelCacheKeyFactory, DbConfigModelCacheKeyFactory>();
	}

	protected override void OnModelCreating(ModelBuilder modelBuilder) => config.Apply(modelBuilder);
}
