/*
 * Wires the web host in two phases: RegisterWeb runs on the builder before Build and fills the
 * service container, ending in AddWebServices for controllers, versioning, application,
 * infrastructure and persistence services; SeedDataBase, UseWeb and UseWebAuth run on the built
 * app to prepare the database and add middleware. RegisterWeb's optional database callback travels
 * through AddWebServices to AddPersistenceServices, which falls back to an in-memory database when
 * the callback is omitted. SiteSettings and CSP flags are read with bool.TryParse, so a missing or
 * unparsable flag counts as false.
 */
using System.Reflection;
using System.Text.Json.Serialization;
using LANBERO.Application.Common.Providers;
using LANBERO.Application.HangFireEvents;
using LANBERO.Application.Web;
using LANBERO.Domain.Web.Extensions;
using LANBERO.Domain.Web.Registration;
using LANBERO.Infrastructure;
using LANBERO.Infrastructure.Emails.Models;
using LANBERO.PresentationShared.Extensions;
using LANBERO.PresentationShared.Middlewares;
using LANBERO.PresentationShared.Providers;
using LANBERO.PresentationShared.Services;
using LANBERO.Shared.Authorization;
using LANBERO.Shared.Converters;
using LANBERO.Shared.Enums;
using LANBERO.SQL.Persistence.Web;
using LANBERO.SQL.Persistence.Web.Data.Intercptors;
using LANBERO.Web.Filters;
using LANBERO.Web.Providers.Features;
using JWTTokenHelper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Authorization;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Versioning;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using LANBERO.Domain.Service.Extensions;
using SQL.Persistence;
using SQL.Persistence.Data.Models;

namespace LANBERO.Web;

public static class DependencyInjection
{
	/// <summary>
	/// The method should be called before Build of the app.
	/// </summary>
	public static void RegisterWeb(this WebApplicationBuilder builder, Action<DbConfig, DbContextOptionsBuilder<DbContextBase>> configureDb = null!)
	{
		// Add environment variables configuration
		builder.Configuration.AddEnvironmentVariables();

		// Hangfire services are registered here, while job scheduling happens in UseWeb once the
		// app exists.
		builder.Services.ConfigureHangfire(builder.Configuration);

		// Add Section and validators
		builder.Services.AddSection<JwtConfig>(builder.Configuration);
		builder.Services.AddSection<SendGridConfig>(builder.Configuration);

		AuthenticationExtensions.AddSmartAuthenticationService(builder);

		// Add your authorization policies
		builder.Services.AddAuthorization(options =>
		{
			// Each policy carries a PermissionRequirement that holds permission names and is
			// evaluated by the PermissionAuthorizationHandler registered below.
			options.AddPolicy("RequireSubscriber", policy => { policy.Requirements.Add(new PermissionRequirement([PermissionType.SubscriptionManagement.Name])); });
			options.AddPolicy("RequireAdmin", policy => { policy.Requirements.Add(new PermissionRequirement([PermissionType.UserManagement.Name, PermissionType.RBAC.Name])); });
			options.AddPolicy("RequireSuperAdmin", policy => { policy.Requirements.Add(new PermissionRequirement([PermissionType.SiteManagement.Name, PermissionType.SuperUser.Name])); });
		});

		builder.Services.AddSingleton<IAuthorizationHandler, PermissionAuthorizationHandler>();

		builder.Services.AddLogging();
		builder.Services.AddHttpContextAccessor();


		builder.Services.AddHsts(options =>
		{
			options.Preload = true;
			options.IncludeSubDomains = true;
			options.MaxAge = TimeSpan.FromDays(120);
		});

		builder.Services.AddCors();
		builder.Services.Configure<RouteOptions>(option =>
		{
			option.LowercaseUrls = true;
			option.LowercaseQueryStrings = true;
		});


		// Add services to the container.
		builder.Services.AddScoped<RolesProvider>();
		builder.Services.AddScoped<ICustomClaims, CustomClaims>();

		// Raises the multipart body size limit for form posts.
		builder.Services.Configure<FormOptions>(options => { options.MultipartBodyLengthLimit = 123347834783; });


		
		// A missing or non-boolean SiteSettings:EnableEvents leaves enableEvents false.
		bool.TryParse(builder.Configuration["SiteSettings:EnableEvents"], out var enableEvents);

		AddWebServices(builder.Services, configureDb, enableEvents);

	}

	/// <summary>
	/// This method should be called in startup after app.Build.
	/// </summary>
	public static void SeedDataBase(this WebApplication app, WebApplicationBuilder builder)
	{
		// apply migrations on application startup
		using var scope = app.Services.GetRequiredService<IServiceScopeFactory>().CreateScope();
		// GetService is used rather than GetRequiredService, so when no DbContextBase is
		// registered, context is null and seeding is skipped.
		using var context = scope.ServiceProvider.GetService<DbContextBase>();

		bool.TryParse(builder.Configuration["SiteSettings:UseSqlServer"], out var useSqlServer);
		if (context != null)
		{
			// When UseSqlServer is true, migrations are applied. Otherwise, including when the
			// setting is missing, EnsureCreated builds the schema straight from the model without
			// migration history.
			if (useSqlServer)
			{
				context.Database.Migrate();
			}
			else
			{
				context.Database.EnsureCreated();
			}
		}
	}


	/// <summary>
	/// Method to get started and add auth to app
	/// </summary>
	/// <param name="app"></param>
	public static void UseWebAuth(this WebApplication app)
	{
		// Authentication & Authorization middlewares must be called in the following order:
		app.UseAuthentication();
		// This sits between authentication and authorization, so it sees the authenticated user
		// before authorization runs.
		app.UseMiddleware<CustomClaimsMiddleware>();
		app.UseAuthorization();

		app.UseCompressionMiddleware();
	}

	/// <summary>
	/// This method should be called in startup after app.Build.
	/// </summary>
	public static void UseWeb(this WebApplication app)
	{
		app.UseCookiePolicy();
		app.UseHttpsRedirection();

		// This inline middleware sets security headers before calling the next component, so they
		// are in place before any later component writes the response.
		app.Use((ctx, next) =>
		{
			var headers = ctx.Response.Headers;
			// Headers are removed first because TryAdd does not overwrite an existing entry;
			// without the removal, earlier values would win over the ones set below.
			headers.Remove("Content-Security-Policy");
			headers.Remove("X-Content-Security-Policy");
			headers.Remove("Strict-Transport-Security");

			headers.TryAdd("X-Frame-Options", "SAMEORIGIN");
			headers.TryAdd("X-XSS-Protection", "1; mode=block");
			headers.TryAdd("X-Content-Type-Options", "nosniff");
			headers.TryAdd("Referrer-Policy", "no-referrer");
			headers.TryAdd("Strict-Transport-Security", "max-age=31536000; includeSubDomains; preload");
			headers.TryAdd("Permissions-Policy", "geolocation=(self), microphone=()");


			headers.Remove("X-Powered-By");
			headers.Remove("x-aspnet-version");

			var cfg = app.Configuration;
			// Each CSP source list is read per request, and a missing key interpolates as empty,
			// leaving only the fixed sources in that directive.
			bool.TryParse(cfg["CSP:DisableStrict"], out var hasDisabledStrict);
			var src = cfg["CSP:Default:Src"];
			var imgSrc = cfg["CSP:Img:Src"];
			var frameSrc = cfg["CSP:Frame:Src"];
			var connectSrc = cfg["CSP:Connect:Src"];
			var fontSrc = cfg["CSP:Font:Src"];
			var styleSrc = cfg["CSP:Style:Src"];
			// Example: with CSP:Script:Src = "src-a" and DisableStrict absent, this gives "src-a
			// 'strict-dynamic'"; with DisableStrict = true, it gives "src-a " with a trailing
			// space.
			var scriptSrc = $"{cfg["CSP:Script:Src"]} {(hasDisabledStrict ? string.Empty : "'strict-dynamic'")}";


			// default-src always includes 'self' and any https source, with the configured sources
			// appended.
			var directive = $"default-src 'self' https: {src}; " +
							$"object-src 'none'; frame-ancestors 'none'; sandbox allow-forms allow-same-origin allow-scripts;";


			directive +=
			$"script-src https: blob: data: 'unsafe-eval' 'unsafe-inline' 'self' {scriptSrc};";


			directive += $"img-src https: data: {imgSrc};" +

						$"frame-src 'self' {frameSrc};" +
						$"connect-src 'self' {connectSrc} data: blob:;" +
						$"font-src 'self' {fontSrc};" +
						$"style-src 'self' 'unsafe-inline' {styleSrc};";

			directive += "upgrade-insecure-requests; ";

			// The same directive string is sent under both the standard header name and the X-
			// prefixed one.
			headers.TryAdd("Content-Security-Policy", directive);
			headers.TryAdd("X-Content-Security-Policy", directive);

			return next();
		});


		app.UseStaticFiles();
		// Ensure .well-known directory exists
		var wellKnownDir = Path.Combine(app.Environment.ContentRootPath, ".well-known");
		// PhysicalFileProvider throws when its root directory is missing, so the folder is created
		// before the provider below is built.
		if (!Directory.Exists(wellKnownDir))
		{
			Directory.CreateDirectory(wellKnownDir);
		}

		// Serve .well-known for AASA / assetlinks
		app.UseStaticFiles(new StaticFileOptions
		{
			FileProvider = new Microsoft.Extensions.FileProviders.PhysicalFileProvider(wellKnownDir),
			RequestPath = new PathString("/.well-known"),
			ServeUnknownFileTypes = true
		});
		app.UseStaticHttpContext();

		//This needs to be placed after DI registration is complete
		HangFire.ConfigureHangFireJobs(app);

		// UseRouting comes after the static file middleware here, so a request answered by a
		// static file never reaches routing.
		app.UseRouting();
	}


	private static IServiceCollection AddWebServices(this IServiceCollection services, Action<DbConfig, DbContextOptionsBuilder<DbContextBase>> configureDb = null!,  bool enableEvents = false)
	{
		// Registers the Web JwtConfigProvider as the IJwtConfigProvider for each request scope.
		services.AddScoped<IJwtConfigProvider, Providers.JwtConfigProvider>();

		services.Configure<RouteOptions>(options =>
		{
			options.LowercaseUrls = true;
			options.LowercaseQueryStrings = true;
		});

        services.ConfigureSwagger();	// Swagger definition

		services.AddEndpointsApiExplorer();

		// Every controller gets a global filter that requires an authenticated user under the
		// Bearer scheme, plus the custom exception filter.
		services.AddControllers(config =>
			{
				var policy = new AuthorizationPolicyBuilder("Bearer").RequireAuthenticatedUser().Build();
				// Controller routes are prefixed with api/v{version}, and the
				// UrlSegmentApiVersionReader below reads the version from that segment.
				config.UseGeneralRoutePrefix("api/v{version:apiVersion}");

				config.Filters.Add(new AuthorizeFilter(policy));
				config.Filters.Add(new CustomExceptionFilterAttribute());
			})
			.AddJsonOptions(options =>
			{
				// IgnoreCycles writes a repeated reference in an object graph as null instead of
				// failing serialization.
				options.JsonSerializerOptions.ReferenceHandler = ReferenceHandler
					.IgnoreCycles;

				options.JsonSerializerOptions.Converters.Add(new
					FeaturesJsonConverter());
			})
			.AddMvcOptions(opts =>
			{
			})
			.ConfigureApplicationPartManager(mgr =>
			{
				// The default ControllerFeatureProvider is swapped out so that
				// ServiceControllerProvider alone decides which types count as controllers.
				var oldProvider = mgr.FeatureProviders.OfType<ControllerFeatureProvider>().FirstOrDefault();
				if (oldProvider != null)
				{
					mgr.FeatureProviders.Remove(oldProvider);
				}

				var folders = new List<string>
				{
					ServiceControllerProvider.CLIENT_CONTROLLER,
					ServiceControllerProvider.ORGANISATION_CONTROLLER,
					ServiceControllerProvider.USER_CONTROLLER
				};

				// After these removals only the clients entry remains, so only controllers whose
				// names contain that fragment are excluded, while the users and organisations
				// controllers stay.
				folders.Remove(ServiceControllerProvider.USER_CONTROLLER);
				folders.Remove(ServiceControllerProvider.ORGANISATION_CONTROLLER);

				// Inserted at index 0 to head the feature provider list.
				mgr.FeatureProviders.Insert(0, new ServiceControllerProvider(folders.ToArray()));
			})
			.AddApplicationPart(Assembly.GetExecutingAssembly());



		services.AddApiVersioning(config =>
		{
			config.ReportApiVersions = true;

                config.ApiVersionReader = ApiVersionReader.Combine(
                    new UrlSegmentApiVersionReader());

                config.DefaultApiVersion = new(1, 0);
			// Requests without a version segment are treated as version 1.0.
			config.AssumeDefaultVersionWhenUnspecified = true;
		});

		LANBERO.Application.Web.DependencyInjection.AddWebApplicationServices(services);

		// Without a caller-supplied callback, persistence falls back to an in-memory database
		// named cleanarchitecture, with detailed errors and sensitive data logging enabled and
		// transaction warnings ignored because that provider has no transactions.
		if (configureDb == null)
			configureDb = (DbConfig config, DbContextOptionsBuilder<DbContextBase> options) =>
			{
				options.UseInMemoryDatabase("cleanarchitecture").ConfigureWarnings(x => x.Ignore(InMemoryEventId.TransactionIgnoredWarning))
					.EnableDetailedErrors()
					.EnableSensitiveDataLogging();
			};

		services.AddInfrastructureServices();

		//Required to handle what happens after update, delete, create
		services.AddScoped<ISaveChangesInterceptor, DispatchDomainEventsInterceptor>();

		//Infrastructure context setup
		services.AddPersistenceServices(configureDb);

		return services;
	}
}
