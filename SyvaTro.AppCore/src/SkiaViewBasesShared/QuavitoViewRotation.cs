namespace SyvaTro.SkiaCore.SkiaViewBasesShared
{
    /// <summary>
    /// How far a render view turns its content, in degrees; 0 leaves it unturned.
    /// </summary>
    public enum QuavitoViewRotation
    {
        Deg90 = 90,
        Rotation270 = 270,

        // Another name the callers use for the same rotation.
        Angle270 = Rotation270
    }
}
