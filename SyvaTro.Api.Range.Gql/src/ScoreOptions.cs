namespace SyvaTro.Api.Range.Gql
{
    /// <summary>
    /// Scoring options of a tournament; no caller reads them.
    /// </summary>
    public class ScoreOptions
    {
    }
}
