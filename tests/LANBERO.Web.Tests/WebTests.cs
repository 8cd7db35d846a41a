/*
 * Integration tests that run the app in a test server with this assembly's controllers added,
 * covering headers, well-known files, JWT sign-in, permission policies, routes, errors, JSON,
 * Swagger, compression, Hangfire, option validation and the static HttpContext.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Text;
using Hangfire;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;

namespace LANBERO.Web.Tests;

public class WebTests(WebApplicationFactory<Program> start) : IClassFixture<WebApplicationFactory<Program>>
{
	/// <summary>
	/// AddApplicationPart makes TestController and ClientsController discoverable;
	/// WithWebHostBuilder returns a new factory and leaves the fixture unchanged.
	/// </summary>
	readonly WebApplicationFactory<Program> factory = start.WithWebHostBuilder(b => b.ConfigureServices(s => s.AddControllers().AddApplicationPart(typeof(WebTests).Assembly)));

	/// <summary>
	/// Builds a client whose bearer token carries one role and is signed with the configured key
	/// unless another is given, so tests can send both valid and invalid tokens.
	/// </summary>
	HttpClient Client(string role = "Admin", string? key = null)
	{
		var config = factory.Services.GetRequiredService<IConfiguration>();
		var credentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key ?? config["JwtConfig:JwtKey"]!)), SecurityAlgorithms.HmacSha256);
		// Issuer and audience come from configuration, and the five-minute expiry passes lifetime
		// validation.
		var token = new JwtSecurityToken(config["JwtConfig:Issuer"], config["JwtConfig:Audience"], [new Claim("role", role)], expires: DateTime.UtcNow.AddMinutes(5), signingCredentials: credentials);
		var client = factory.CreateClient();
		client.DefaultRequestHeaders.Authorization = new("Bearer", new JwtSecurityTokenHandler().WriteToken(token));
		return client;
	}

	[Fact]
	public async Task AnyResponseCarriesTheSecurityHeaders()
	{
		// An anonymous request to an unmapped path still gets the headers, so they are added
		// regardless of route or sign-in.
		var response = await factory.CreateClient().GetAsync("/nothing");
		Assert.Equal("SAMEORIGIN", response.Headers.GetValues("X-Frame-Options").Single());
		Assert.Contains("'strict-dynamic'", response.Headers.GetValues("Content-Security-Policy").Single());

		// In a second host, CSP:DisableStrict drops strict-dynamic and CSP:Img:Src is appended
		// after the img-src defaults.
		var relaxed = factory.WithWebHostBuilder(b => b.UseSetting("CSP:DisableStrict", "true").UseSetting("CSP:Img:Src", "https://images.test"));
		var csp = (await relaxed.CreateClient().GetAsync("/nothing")).Headers.GetValues("Content-Security-Policy").Single();
		Assert.DoesNotContain("'strict-dynamic'", csp);
		Assert.Contains("img-src https: data: https://images.test;", csp);
	}

	[Fact]
	public async Task WellKnownServesFilesWithoutExtension()
	{
		// The .well-known folder must already exist under the content root, since WriteAllText
		// creates no directories; finally deletes the file even if the assertion fails.
		var file = Path.Combine(factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath, ".well-known", "apple-app-site-association");
		File.WriteAllText(file, "{}");
		try
		{
			Assert.Equal("{}", await factory.CreateClient().GetStringAsync("/.well-known/apple-app-site-association"));
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public async Task SignInNeedsATokenSignedWithTheKey()
	{
		// No token and a token signed with another key both give 401; the 35-byte other key is
		// long enough for HMAC-SHA256, so only the signature differs.
		Assert.Equal(HttpStatusCode.Unauthorized, (await factory.CreateClient().GetAsync("/api/v1/test/ping")).StatusCode);
		Assert.Equal(HttpStatusCode.Unauthorized, (await Client(key: "another-key-another-key-another-key").GetAsync("/api/v1/test/ping")).StatusCode);
		Assert.Equal("pong", await Client().GetStringAsync("/api/v1/test/ping"));
	}

	[Fact]
	public async Task PoliciesFollowThePermissionsOfTheRole()
	{
		// Admin's configured permissions satisfy RequireAdmin and Subscriber's do not, so a
		// signed-in user gets 403 rather than 401.
		Assert.Equal(HttpStatusCode.OK, (await Client("Admin").GetAsync("/api/v1/test/admin")).StatusCode);
		Assert.Equal(HttpStatusCode.Forbidden, (await Client("Subscriber").GetAsync("/api/v1/test/admin")).StatusCode);
	}

	[Fact]
	public async Task RoutesTakeTheVersionPrefixAndLeaveOutClientControllers()
	{
		var client = Client();
		// Only the v1 prefix routes: v2 is expected to give 400, the unprefixed path 404, and
		// ClientsController stays unreachable.
		Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/v1/test/ping")).StatusCode);
		Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/v2/test/ping")).StatusCode);
		Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/test/ping")).StatusCode);
		Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/api/v1/clients")).StatusCode);
	}

	[Fact]
	public async Task ExceptionsBecomeProblemDetails()
	{
		var client = Client();
		var missing = await client.GetAsync("/api/v1/test/missing");
		Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
		// The KeyNotFoundException message becomes the ProblemDetails title, and
		// InvalidOperationException falls through to 500.
		Assert.Contains("\"title\":\"no such note\"", await missing.Content.ReadAsStringAsync());
		Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync("/api/v1/test/broken")).StatusCode);
	}

	[Fact]
	public async Task JsonWritesFlagsByNameAndSurvivesCycles()
	{
		var json = await Client().GetStringAsync("/api/v1/test/json");
		// Flags are written by name, and the self reference is written as null rather than
		// failing.
		Assert.Contains("\"attributes\":\"ReadOnly, Hidden\"", json);
		Assert.Contains("\"self\":null", json);
	}

	[Fact]
	public async Task SwaggerListsTheControllerRoutes()
	{
		// The check matches /test/ping as a substring, so it holds with the prefix in front.
		Assert.Contains("/test/ping", await factory.CreateClient().GetStringAsync("/swagger/v1/swagger.json"));
	}

	[Fact]
	public async Task ResponsesAreCompressedOnRequest()
	{
		var client = Client();
		// Compression is expected because the request asks for gzip.
		client.DefaultRequestHeaders.AcceptEncoding.ParseAdd("gzip");
		Assert.Contains("gzip", (await client.GetAsync("/api/v1/test/ping")).Content.Headers.ContentEncoding);
	}

	[Fact]
	public async Task HangfireRunsEnqueuedJobs()
	{
		// Hangfire's in-process server runs the job; WaitAsync throws a TimeoutException if the
		// job has not run within 30 seconds.
		factory.Services.GetRequiredService<IBackgroundJobClient>().Enqueue(() => TestJob.Run());
		await TestJob.Ran.Task.WaitAsync(TimeSpan.FromSeconds(30));
	}

	[Fact]
	public void StartRefusesAnEmptyJwtKey()
	{
		// CreateClient starts the host, where startup validation rejects the empty JwtKey because
		// [Required] disallows empty strings.
		Assert.Throws<OptionsValidationException>(() => factory.WithWebHostBuilder(b => b.UseSetting("JwtConfig:JwtKey", "")).CreateClient());
	}

	[Fact]
	public async Task StaticCurrentIsTheRequestsHttpContext()
	{
		// The bool result is written as JSON true.
		Assert.Equal("true", await Client().GetStringAsync("/api/v1/test/context"));
	}
}
