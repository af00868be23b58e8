/*
 * Builds an Event with EventGenerator and sends it through a System.Text.Json round trip using web
 * defaults, checking that type, topic, version, id and data all survive. It also checks that
 * events lacking what sending needs are rejected with ArgumentException, either at generation or
 * at Validate.
 */
using System;
using System.Text.Json;
using SyvaTro.Golf.Events;
using SyvaTro.Golf.Events.Models;
using SyvaTro.Golf.Events.Models.Definitions;
using Xunit;

namespace SyvaTro.Tests.GolfEvents
{
    public class EventTests
    {
        /// <summary>
        /// The PIN sign-in reaches PinClientService and PinServerService as an Event of
        /// PinCodeSignInModel, read by the hub client with the web JSON defaults.
        /// </summary>
        [Fact]
        public void PinCodeSignInEvent_ArrivesWithItsTypeTopicAndData()
        {
            // The event type is not passed in, yet PinCodeSignIn is expected back, so
            // GenerateEvent takes it from the data model. The topic text comes from GetHostTopic.
            var sent = EventGenerator.GenerateEvent(Topics.GetHostTopic("host-1"), "pin", new PinCodeSignInModel { HostId = "host-1", SessionId = "session-1", Token = "token-1" });
            sent.Validate();

            // Web defaults write camelCase names and read them case-insensitively.
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            var received = JsonSerializer.Deserialize<Event<PinCodeSignInModel>>(JsonSerializer.Serialize(sent, options), options);

            Assert.Equal(EventTypes.PinCodeSignIn, received.EventType);
            Assert.Equal("Host:host-1", received.Topic);
            Assert.Equal(1, received.DataVersion);
            Assert.Equal(sent.Id, received.Id);
            Assert.Equal("session-1", received.Data.SessionId);
            Assert.Equal("token-1", received.Data.Token);
        }

        [Fact]
        public void EventsThatCannotBeSent_AreRejected()
        {
            // A plain object fails at generation. A null subject, and a hand-built event with only
            // Subject and EventType, fail only when Validate runs.
            Assert.Throws<ArgumentException>(() => EventGenerator.GenerateEvent("topic", "subject", new object()));
            Assert.Throws<ArgumentException>(() => EventGenerator.GenerateEvent<EndSessionModel>("topic", null, new EndSessionModel()).Validate());
            Assert.Throws<ArgumentException>(() => new Event<EndSessionModel> { Subject = "subject", EventType = EventTypes.EndSession }.Validate());
        }
    }
}
