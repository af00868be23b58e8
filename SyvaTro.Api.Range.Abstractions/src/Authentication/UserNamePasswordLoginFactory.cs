/*
 * Declares a delegate type that creates an ILogin from a client id, username, password and scopes.
 */
namespace SyvaTro.Api.Range.Abstractions.Authentication
{
    public static class UserNamePasswordLoginFactory
    {
        public delegate ILogin Create(
            string clientId,
            string username,
            string password,
            string[] scopes);
    }
}
