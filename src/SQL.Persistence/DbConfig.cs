/*
 * Holds the schema, entity-configuration assemblies and extra model actions for a context, and
 * applies them to a model builder.
 */
using System.Reflection;
using Microsoft.EntityFrameworkCore;

namespace SQL.Persistence;

public class DbConfig(string schema)
{
	readonly List<Action<ModelBuilder>> modelBuilders = [];
	readonly List<Assembly> assemblies = [];

	public void InsertModelBuilder(Action<ModelBuilder> modelBuilder) => modelBuilders.Add(modelBuilder);

	public void AddAssemblies(params Assembly[] added) => assemblies.AddRange(added);

	/// <summary>
	/// Order matters: schema first, then assembly configurations, then inserted actions, so later
	/// steps can override earlier ones.
	/// </summary>
	public void Apply(ModelBuilder modelBuilder)
	{
		modelBuilder.HasDefaultSchema(schema);
		foreach (var assembly in assemblies)
			modelBuilder.ApplyConfigurationsFromAssembly(assembly);
		foreach (var insert in modelBuilders)
			insert(modelBuilder);
	}
}
