/*
 * Minimal controller in a Clients namespace; the tests expect its route to stay unreachable.
 */
using Microsoft.AspNetCore.Mvc;

namespace LANBERO.Web.Controllers.Clients;

[ApiController, Route("clients")]
public class ClientsController : ControllerBase
{
	[HttpGet]
	public string Get() => "clients";
}
