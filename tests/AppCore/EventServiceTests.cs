using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services;
using Xunit;

namespace SyvaTro.Tests.AppCore
{
    public class EventServiceTests
    {
        public class NumberEvent : TacPubSubEvent<int>
        {
        }

        public class PingEvent : TacPubSubEvent
        {
        }

        private class RecordingContext : SynchronizationContext
        {
            public readonly List<(SendOrPostCallback Callback, object State)> Posted = new List<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => Posted.Add((d, state));
        }

        private class Subscriber
        {
            public static int Calls;

            public void OnNumber(int number) => Calls++;
        }

        [Fact]
        public void PublishReachesSubscribersWhoseFilterAccepts()
        {
            var service = new QuavitoEventService(null);
            var numberEvent = service.GetEvent<NumberEvent>();
            var received = new List<int>();
            var pings = 0;

            numberEvent.Subscribe(received.Add, ThreadOption.PublisherThread, true, n => n > 1);
            service.GetEvent<PingEvent>().Subscribe(() => pings++, true);
            numberEvent.Publish(1);
            numberEvent.Publish(2);
            service.GetEvent<PingEvent>().Publish();

            Assert.Same(numberEvent, service.GetEvent<NumberEvent>());
            Assert.Equal(new[] { 2 }, received);
            Assert.Equal(1, pings);
        }

        [Fact]
        public async Task ThreadOptionsChooseWhereHandlersRun()
        {
            var context = new RecordingContext();
            var numberEvent = new QuavitoEventService(context).GetEvent<NumberEvent>();
            var onUi = new List<int>();
            var background = new TaskCompletionSource<bool>();
            using var gate = new ManualResetEventSlim();

            numberEvent.Subscribe(onUi.Add, ThreadOption.MainThread, true);
            // A background handler run inline would block Publish until the gate times out.
            numberEvent.Subscribe(n => background.TrySetResult(gate.Wait(TimeSpan.FromSeconds(5))), ThreadOption.BackgroundThread, true);
            numberEvent.Publish(7);
            gate.Set();

            Assert.Empty(onUi);
            var posted = Assert.Single(context.Posted);
            posted.Callback(posted.State);
            Assert.Equal(new[] { 7 }, onUi);
            Assert.True(await background.Task.WaitAsync(TimeSpan.FromSeconds(10)));

            var noContext = new QuavitoEventService(null).GetEvent<NumberEvent>();
            Assert.Throws<InvalidOperationException>(() => noContext.Subscribe(n => { }, ThreadOption.UIThread));
        }

        [Fact]
        public void UnsubscribeByTokenOrHandler()
        {
            var numberEvent = new NumberEvent();
            var calls = 0;
            Action<int> handler = n => calls++;

            var token = numberEvent.Subscribe(handler, true);
            token.Dispose();
            numberEvent.Publish(1);
            Assert.False(numberEvent.Contains(token));

            numberEvent.Subscribe(handler, true);
            Assert.True(numberEvent.Contains(handler));
            numberEvent.Unsubscribe(handler);
            numberEvent.Publish(1);

            Assert.False(numberEvent.Contains(handler));
            Assert.Equal(0, calls);
        }

        [Fact]
        public void WeakSubscriptionsEndWithTheirSubscriber()
        {
            var numberEvent = new NumberEvent();
            Subscriber.Calls = 0;
            var strongToken = SubscribeNewSubscriber(numberEvent, true);
            var weakToken = SubscribeNewSubscriber(numberEvent, false);

            GC.Collect();
            GC.WaitForPendingFinalizers();
            numberEvent.Publish(1);

            Assert.Equal(1, Subscriber.Calls);
            Assert.True(numberEvent.Contains(strongToken));
            Assert.False(numberEvent.Contains(weakToken));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TacSubscriptionToken SubscribeNewSubscriber(NumberEvent numberEvent, bool keepAlive)
        {
            return numberEvent.Subscribe(new Subscriber().OnNumber, keepAlive);
        }
    }
}
