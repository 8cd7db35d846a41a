/*
 * Contract for supplying the JWT signing key, issuer and audience.
 */
namespace LANBERO.Application.Common.Providers;

public interface IJwtConfigProvider
{
	string GetSigningKey();
	string Audience { get; }
	string Issuer { get; }
}
