/*
 * Test endpoints for the web tests: a plain ping, a policy-protected action, actions that throw, a
 * self-referencing JSON payload and an HttpContext check.
 */
using LANBERO.PresentationShared.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace LANBERO.Web.Controllers.Users;

[ApiController, Route("test")]
public class TestController : ControllerBase
{
	[HttpGet("ping")]
	public string Ping() => "pong";

	[HttpGet("admin"), Authorize(Policy = "RequireAdmin")]
	public string Admin() => "admin";

	[HttpGet("missing")]
	public string Missing() => throw new KeyNotFoundException("no such note");

	[HttpGet("broken")]
	public string Broken() => throw new InvalidOperationException("broken");

	[HttpGet("json")]
	public object Json()
	{
		// FileAttributes is a [Flags] enum and node contains itself, so the response exercises
		// both the flags converter and cycle handling.
		var node = new Dictionary<string, object> { ["attributes"] = FileAttributes.ReadOnly | FileAttributes.Hidden };
		node["self"] = node;
		return node;
	}

	[HttpGet("context")]
	public bool Context() => StaticHttpContext.Current == HttpContext;
}
