namespace SyvaTro.Api.Range.Gql
{
    /// <summary>
    /// A driving range game: bull's eye, hit it or capture the flag.
    /// </summary>
    public interface RangeGameActivityInterface
    {
    }
}
