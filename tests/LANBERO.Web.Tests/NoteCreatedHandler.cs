/*
 * Test handler that records every NoteCreated it receives, in arrival order.
 */
using MediatR;

namespace LANBERO.Web.Tests;

public class NoteCreatedHandler : INotificationHandler<NoteCreated>
{
	public List<NoteCreated> Received { get; } = [];

	public Task Handle(NoteCreated notification, CancellationToken cancellationToken)
	{
		Received.Add(notification);
		return Task.CompletedTask;
	}
}
