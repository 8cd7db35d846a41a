/*
 * Keys the cached EF model by context type, DbConfig instance and design-time flag, so each config
 * instance gets its own model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace SQL.Persistence;

public class DbConfigModelCacheKeyFactory : IModelCacheKeyFactory
{
	public object Create(DbContext context, bool designTime) => (context.GetType(), ((DbContextBase)context).Config, designTime);
}
