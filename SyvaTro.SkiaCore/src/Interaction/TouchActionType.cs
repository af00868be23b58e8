namespace SyvaTro.SkiaCore.Interaction
{
    /// <summary>
    /// The callers name the same actions in several ways, so each way is an alias of one value.
    /// </summary>
    public enum TouchActionType
    {
        Down,
        Move,
        Up,
        Cancel,
        Outside,
        Unsupported,

        Press = Down,
        Pressed = Down,
        Moved = Move,
        Release = Up,
        Released = Up,
        ActionUp = Up,
        Cancelled = Cancel,
    }
}
