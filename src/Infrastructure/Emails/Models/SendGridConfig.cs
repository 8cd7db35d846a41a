/*
 * Settings that hold one API key string, empty unless set.
 */
namespace LANBERO.Infrastructure.Emails.Models;

public class SendGridConfig
{
	public string ApiKey { get; set; } = "";
}
