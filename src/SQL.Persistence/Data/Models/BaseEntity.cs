/*
 * Base for entities that queue MediatR notifications; DomainEvents is a read-only view over the
 * live list, so clears show through.
 */
using MediatR;

namespace SQL.Persistence.Data.Models;

public abstract class BaseEntity
{
	readonly List<INotification> domainEvents = [];

	public IReadOnlyCollection<INotification> DomainEvents => domainEvents.AsReadOnly();

	public void AddDomainEvent(INotification domainEvent) => domainEvents.Add(domainEvent);

	public void ClearDomainEvents() => domainEvents.Clear();
}
