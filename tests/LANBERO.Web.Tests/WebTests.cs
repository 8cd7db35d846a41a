using Microsoft.AspNetCore.Mvc.Testing;

namespace LANBERO.Web.Tests;

public class WebTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
	[Fact]
	public async Task AnyResponseCarriesTheSecurityHeaders()
	{
		var response = await factory.CreateClient().GetAsync("/nothing");

		Assert.Equal("SAMEORIGIN", response.Headers.GetValues("X-Frame-Options").Single());
		Assert.Contains("'strict-dynamic'", response.Headers.GetValues("Content-Security-Policy").Single());
	}
}
