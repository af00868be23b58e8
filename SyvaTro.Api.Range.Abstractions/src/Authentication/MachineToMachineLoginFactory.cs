/*
 * Declares the delegate type that creates an ILogin from an authentication server URL, client id,
 * client secret and scopes.
 */
namespace SyvaTro.Api.Range.Abstractions.Authentication
{
    public static class MachineToMachineLoginFactory
    {
        public delegate ILogin Create(
            string authenticationServerUrl,
            string clientId,
            string clientSecret,
            string[] authScopes);
    }
}
