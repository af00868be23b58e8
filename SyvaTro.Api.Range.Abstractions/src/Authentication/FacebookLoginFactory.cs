/*
 * Delegate signature for building an ILogin from Facebook sign-in details.
 */
namespace SyvaTro.Api.Range.Abstractions.Authentication
{
	public class FacebookLoginFactory
	{
		public delegate ILogin Create(string clientId, string facebookAccessToken, string[] scopes, bool createAccount, string email);
	}
}
