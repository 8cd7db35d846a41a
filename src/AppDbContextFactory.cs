/*
 * Builds a SQL Server DbContextBase on demand from a stored connection string, with the migrations
 * assembly chosen per call and entity configuration optionally taken from a given assembly.
 */
using SQL.Persistence;
using SQL.Persistence.Data.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace LANBERO.Web;

public class AppDbContextFactory
{
	private readonly string _connectionString;

	public AppDbContextFactory(string connectionString)
	{
		_connectionString = connectionString;
	}

	public DbContextBase CreateDbContext(
		string migrationAssembly,
		System.Reflection.Assembly assembly = null!)
	{
		// Pending model changes are set to be logged rather than left at EF Core's default
		// handling for that warning.
		var builder = new DbContextOptionsBuilder<DbContextBase>()
			.UseSqlServer(_connectionString, b => b.MigrationsAssembly(migrationAssembly))
			.ConfigureWarnings(warnings => warnings.Log(RelationalEventId.PendingModelChangesWarning));

		var config = new DbConfig("dbo");
		config.InsertModelBuilder(m => { });
		if (assembly != null)
			config.AddAssemblies(assembly);

		return new DbContextBase(builder.Options, config, null!);
	}
}
