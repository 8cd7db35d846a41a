/*
 * Binds an options class to the section named after the class, such as JwtConfig, and checks its
 * data annotations at startup.
 */
namespace LANBERO.Domain.Web.Registration;

public static class SectionRegistration
{
	public static void AddSection<T>(this IServiceCollection services, IConfiguration configuration) where T : class =>
		services.AddOptions<T>().Bind(configuration.GetSection(typeof(T).Name)).ValidateDataAnnotations().ValidateOnStart();
}
