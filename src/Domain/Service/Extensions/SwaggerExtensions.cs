/*
 * Registers Swagger generation with one document named v1, which UseSwagger serves at
 * /swagger/v1/swagger.json.
 */
using Microsoft.OpenApi;

namespace LANBERO.Domain.Service.Extensions;

public static class SwaggerExtensions
{
	public static void ConfigureSwagger(this IServiceCollection services) =>
		services.AddSwaggerGen(options => options.SwaggerDoc("v1", new OpenApiInfo { Title = "LANBERO.Web", Version = "v1" }));
}
