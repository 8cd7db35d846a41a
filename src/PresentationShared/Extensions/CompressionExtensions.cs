/*
 * Adds response compression middleware; it only compresses responses written by later pipeline
 * steps.
 */
namespace LANBERO.PresentationShared.Extensions;

public static class CompressionExtensions
{
	public static void UseCompressionMiddleware(this WebApplication app) => app.UseResponseCompression();
}
