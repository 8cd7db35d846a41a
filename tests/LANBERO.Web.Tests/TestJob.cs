/*
 * Static signal that completes when Hangfire runs the job; TrySetResult tolerates repeat runs.
 */
namespace LANBERO.Web.Tests;

public static class TestJob
{
	public static readonly TaskCompletionSource Ran = new();

	public static void Run() => Ran.TrySetResult();
}
