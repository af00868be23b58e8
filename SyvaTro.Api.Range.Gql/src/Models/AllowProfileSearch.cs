namespace SyvaTro.Api.Range.Gql.Models
{
    /// <summary>
    /// Who may find the player's profile; sent by member name.
    /// </summary>
    public enum AllowProfileSearch
    {
        Nobody,
        Played,
        Anyone,
    }
}
