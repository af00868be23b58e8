namespace SyvaTro.DrivingRangeApp.Models
{
    /// <summary>
    /// Outcome of one input check, with the text to show when it fails.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult(bool isValid, string description)
        {
            IsValid = isValid;
            Description = description;
        }

        public bool IsValid { get; }

        public string Description { get; }
    }
}
