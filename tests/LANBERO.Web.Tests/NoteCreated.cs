/*
 * Notification with no members, so any two instances are equal.
 */
using MediatR;

namespace LANBERO.Web.Tests;

public record NoteCreated : INotification;
