namespace SyvaTro.Api.Range.Gql.Queries
{
    /// <summary>
    /// A request that carries the bearer token of a login.
    /// </summary>
    public interface ILoginRequest
    {
    }
}
