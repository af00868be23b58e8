namespace SyvaTro.Golf.Events.Models.TPS
{
    /// <summary>
    /// Members have implicit values 0 to 3, so inserting or reordering one changes what numeric
    /// serialization means.
    /// </summary>
    public enum ActivityTypes
    {
        /// <summary>
        /// Mode used to analyze shot data on your shot session. To end the session, simply return to the selection screen.
        /// </summary>
        ShotAnalysis,
        /// <summary>
        /// In "Play Mode", you will be able to compete in golf games against your friends or online, while collecting handicap and ranking points.
        /// </summary>
        CoursePlay,
        /// <summary>
        /// Mode where you will be presented with a list containing commonly performed tests on the SyvaTro Range.
        /// </summary>
        CombineTest,
        /// <summary>
        /// Mode designed for putting specific activities.
        /// </summary>
        PerformancePutting
    }
}
