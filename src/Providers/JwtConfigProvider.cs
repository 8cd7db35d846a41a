/*
 * Reads the JWT signing key, audience and issuer from the JwtConfig configuration section on every
 * access, returning an empty string for any missing key.
 */
using LANBERO.Application.Common.Providers;

namespace LANBERO.Web.Providers;
public class JwtConfigProvider : IJwtConfigProvider
{
    private readonly IConfiguration configuration;

    public JwtConfigProvider(IConfiguration configuration)
    {
        // A null configuration fails at construction rather than at the first read.
        this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
    }

    public string GetSigningKey()
    {
        return configuration["JwtConfig:JwtKey"] ?? "";
    }

    public string Audience
    {
        get { return configuration["JwtConfig:Audience"] ?? ""; }
    }

    public string Issuer
    {
        get { return configuration["JwtConfig:Issuer"] ?? ""; }
    }
}
