/*
 * Adds JWT bearer authentication as the default scheme and takes its token validation settings
 * from JwtConfig.
 */
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;

namespace JWTTokenHelper;

public static class AuthenticationExtensions
{
	public static void AddSmartAuthenticationService(WebApplicationBuilder builder)
	{
		builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer();
		// The callback runs when the named bearer options are first resolved, so it reads
		// JwtConfig then; it replaces any earlier validation parameters, and the resolver ignores
		// the token's key id and returns one key built from the UTF-8 bytes of JwtKey.
		builder.Services.AddOptions<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme).Configure<IOptions<JwtConfig>>((options, jwtConfig) =>
			options.TokenValidationParameters = new TokenValidationParameters
			{
				ValidateIssuer = true,
				ValidIssuer = jwtConfig.Value.Issuer,
				ValidateAudience = true,
				ValidAudience = jwtConfig.Value.Audience,
				ValidateLifetime = true,
				ValidateIssuerSigningKey = true,
				IssuerSigningKeyResolver = (_, _, _, _) => [new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwtConfig.Value.JwtKey))]
			});
	}
}
