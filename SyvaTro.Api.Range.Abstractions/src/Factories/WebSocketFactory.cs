/*
 * Declares a delegate type that creates an IWebSocket for a given Uri.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Interfaces;

namespace SyvaTro.Api.Range.Abstractions.Factories
{
    public static class WebSocketFactory
    {
        public delegate IWebSocket CreateWithUri(
            Uri webSocketUri);
    }
}
