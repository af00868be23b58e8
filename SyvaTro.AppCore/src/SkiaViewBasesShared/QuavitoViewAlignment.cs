namespace SyvaTro.SkiaCore.SkiaViewBasesShared
{
    /// <summary>
    /// Where a render view places its content; 0 leaves it unset.
    /// </summary>
    public enum QuavitoViewAlignment
    {
        BottomLeft = 1,
        AlignStart,
        NearTopRightCornerWithExteriors
    }
}
