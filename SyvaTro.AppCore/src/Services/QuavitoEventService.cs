/*
 * Keeps one shared event object per event type. Each is created on first request and bound to the
 * synchronization context given at construction, so every caller asking for a type gets the same
 * instance. The map is locked, so threads can request events concurrently.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.AppCore.Services
{
    public class QuavitoEventService : IQuavitoEventService
    {
        private readonly SynchronizationContext _syncContext;
        private readonly Dictionary<Type, BaseEvent> _events = new Dictionary<Type, BaseEvent>();
        
        public QuavitoEventService(SynchronizationContext synchronizationContext)
        {
            _syncContext = synchronizationContext;
        }

        public TEventType GetEvent<TEventType>() where TEventType : BaseEvent, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var evnt))
                    return (TEventType) (_events[typeof(TEventType)] = new TEventType {SynchronizationContext = _syncContext});
                return (TEventType) evnt;
            }
        }
    }
}
