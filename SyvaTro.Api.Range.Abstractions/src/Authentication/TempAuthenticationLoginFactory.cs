/*
 * Delegate signature for building an ILogin from a TemporaryToken.
 */
using SyvaTro.Api.Range.Abstractions.Models.Account;

namespace SyvaTro.Api.Range.Abstractions.Authentication
{
	public class TempAuthenticationLoginFactory
	{
		public delegate ILogin Create(TemporaryToken temporaryToken);
	}
}
