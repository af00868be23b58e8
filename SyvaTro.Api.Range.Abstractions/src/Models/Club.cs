namespace SyvaTro.Api.Range.Abstractions.Models
{
    /// <summary>
    /// A club offered by the site; Type is a club head type such as "7Iron".
    /// </summary>
    public class Club
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Type { get; set; }
    }
}
