namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    /// The thread a subscriber's handler runs on when an event is published.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread,

        // Other names the callers use for the same options.
        MainThread = UIThread,
        Main = UIThread,
        UIInvoke = UIThread,
        UISafePost = UIThread,
        Background = BackgroundThread
    }
}
