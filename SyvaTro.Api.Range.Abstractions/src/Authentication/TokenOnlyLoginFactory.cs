/*
 * Delegate signature for building an ILogin from an existing token string.
 */
namespace SyvaTro.Api.Range.Abstractions.Authentication
{
	public class TokenOnlyLoginFactory
	{
		public delegate ILogin Create(string token);
	}
}
