/*
 * Receives an activity message as a type string and an untyped JToken payload.
 */
using Newtonsoft.Json.Linq;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IActivityRawMessageHandler
    {
        void Handle(string type, JToken payload);
    }
}
