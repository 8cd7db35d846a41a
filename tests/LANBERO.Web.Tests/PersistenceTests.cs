/*
 * Tests the persistence layer: model building with and without an extra assembly, and the
 * domain-event publishing that runs during SaveChanges.
 */
using MediatR;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SQL.Persistence;

namespace LANBERO.Web.Tests;

public class PersistenceTests
{
	[Fact]
	public void FactoryBuildsTheModelWithAndWithoutAnAssembly()
	{
		var factory = new AppDbContextFactory("Server=localhost;Database=Test");

		// Without an assembly the model still takes the dbo default schema; with Note's assembly,
		// NoteConfiguration adds the dbo.Notes table.
		Assert.Equal("dbo", factory.CreateDbContext("LANBERO.Web").Model.GetDefaultSchema());
		Assert.Contains("CREATE TABLE [dbo].[Notes]", factory.CreateDbContext("LANBERO.Web", typeof(Note).Assembly).Database.GenerateCreateScript());
	}

	[Fact]
	public void SavingAnEntityPublishesItsDomainEventOnceAndClearsIt()
	{
		var builder = WebApplication.CreateBuilder();
		builder.RegisterWeb((config, options) =>
		{
			config.InsertModelBuilder(m => m.Entity<Note>());
			options.UseInMemoryDatabase("events");
		});
		var handler = new NoteCreatedHandler();
		// Registering this instance as a singleton lets the test read what MediatR delivered.
		builder.Services.AddSingleton<INotificationHandler<NoteCreated>>(handler);
		var app = builder.Build();
		app.SeedDataBase(builder);

		using var scope = app.Services.CreateScope();
		var context = scope.ServiceProvider.GetRequiredService<DbContextBase>();
		var note = new Note();
		var created = new NoteCreated();
		note.AddDomainEvent(created);
		context.Add(note);
		// Synchronous SaveChanges goes through the interceptor's blocking path.
		context.SaveChanges();

		// NoteCreated has no members, so this checks for exactly one delivery rather than
		// identity; the empty list shows the events were cleared.
		Assert.Equal([created], handler.Received);
		Assert.Empty(note.DomainEvents);
	}
}
