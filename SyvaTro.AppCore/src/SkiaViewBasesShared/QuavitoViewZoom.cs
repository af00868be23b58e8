namespace SyvaTro.SkiaCore.SkiaViewBasesShared
{
    /// <summary>
    /// The zoom a render view starts from, in percent of the fitted size; 0 leaves it unset.
    /// </summary>
    public enum QuavitoViewZoom
    {
        Zoom75 = 75,
        Two = 200,
        Three = 300,

        // Another name the callers use for the same zoom.
        X3 = Three
    }
}
