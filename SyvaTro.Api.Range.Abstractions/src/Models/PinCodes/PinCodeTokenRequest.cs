namespace SyvaTro.Api.Range.Abstractions.Models.PinCodes
{
    /// <summary>
    /// Body of the refresh and release calls.
    /// </summary>
    public class PinCodeTokenRequest
    {
        public string Token { get; set; }
    }
}
