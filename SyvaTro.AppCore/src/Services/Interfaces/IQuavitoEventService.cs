using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Hands out the shared instance of each event type.
    /// </summary>
    public interface IQuavitoEventService
    {
        TEventType GetEvent<TEventType>() where TEventType : BaseEvent, new();
    }
}
