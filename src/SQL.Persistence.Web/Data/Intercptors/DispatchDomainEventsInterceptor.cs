/*
 * Publishes tracked entities' domain events through MediatR just before EF Core saves, on both
 * save paths; each entity's list is cleared first, so a later save does not publish the same
 * events again.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using SQL.Persistence.Data.Models;

namespace LANBERO.SQL.Persistence.Web.Data.Intercptors;

public class DispatchDomainEventsInterceptor(IMediator mediator) : SaveChangesInterceptor
{
	public override InterceptionResult<int> SavingChanges(DbContextEventData eventData, InterceptionResult<int> result)
	{
		// The synchronous path blocks until every handler has finished.
		DispatchDomainEvents(eventData.Context).GetAwaiter().GetResult();
		return base.SavingChanges(eventData, result);
	}

	public override async ValueTask<InterceptionResult<int>> SavingChangesAsync(DbContextEventData eventData, InterceptionResult<int> result, CancellationToken cancellationToken = default)
	{
		await DispatchDomainEvents(eventData.Context);
		return await base.SavingChangesAsync(eventData, result, cancellationToken);
	}

	async Task DispatchDomainEvents(DbContext? context)
	{
		if (context == null)
			return;

		var entities = context.ChangeTracker.Entries<BaseEntity>().Select(e => e.Entity).ToList();
		// ToList copies the events now; DomainEvents is a live view, so a lazy query would see the
		// lists already cleared and publish nothing.
		var domainEvents = entities.SelectMany(e => e.DomainEvents).ToList();
		entities.ForEach(e => e.ClearDomainEvents());

		foreach (var domainEvent in domainEvents)
			await mediator.Publish(domainEvent);
	}
}
