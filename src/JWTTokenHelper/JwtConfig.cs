/*
 * Settings for JWT signing; JwtKey is required, so an empty key fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace JWTTokenHelper;

public class JwtConfig
{
	[Required]
	public string JwtKey { get; set; } = "";
	public string Issuer { get; set; } = "";
	public string Audience { get; set; } = "";
}
