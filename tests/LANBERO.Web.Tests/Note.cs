/*
 * Minimal test entity; Id becomes the key by convention.
 */
using SQL.Persistence.Data.Models;

namespace LANBERO.Web.Tests;

public class Note : BaseEntity
{
	public int Id { get; set; }
}
