namespace IxtaNia.Api
{
    /// <summary>
    /// Text and flags shown while a course or challenge is loading.
    /// </summary>
    public class LoadingConfig
    {
        public UnitDistance Units { get; set; }
        public bool IsPractice { get; set; }
        public bool IsChallenge { get; set; }
        public ChallengeGame ChallengeGame { get; set; }
        /// <summary>
        /// Text that will display behind the "loading" animation
        /// </summary>
        public string HeaderText { get; set; }
        /// <summary>
        /// Focus description, or custom information to help the user know what is loading
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Focus, what difficulty the challenge is
        /// </summary>
        public string Difficulty { get; set; }

        /// <summary>
        /// The url the image to use
        /// </summary>
        public string ImageUrl { get; set; }
    }
}
