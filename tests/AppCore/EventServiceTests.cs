/*
 * Checks the publish and subscribe events of QuavitoEventService: filters, the thread each handler
 * runs on, unsubscribing by token or by handler, weak subscriptions ending with their subscriber,
 * and Unsubscribe and Contains by handler on one thread while Subscribe runs on another. The
 * nested helpers stage these cases. NumberEvent opens InternalSubscribe so a hand-built
 * subscription can be added. RecordingContext keeps posted callbacks instead of running them.
 * SlowReference pauses a chosen thread inside its first Target read, so a Subscribe lands while
 * that thread is partway through the subscriptions.
 */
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
            /// <summary>
            /// Opens the protected InternalSubscribe so ThrownBesideSubscribe can add an
            /// EventSubscription built on a SlowReference, which the public Subscribe overloads
            /// cannot take.
            /// </summary>
            public TacSubscriptionToken Add(IEventSubscription subscription) => InternalSubscribe(subscription);
        }

        public class PingEvent : TacPubSubEvent
        {
        }

        private class RecordingContext : SynchronizationContext
        {
            public readonly List<(SendOrPostCallback Callback, object State)> Posted = new List<(SendOrPostCallback, object)>();

            /// <summary>
            /// Posts are stored and not run, so a test can check that a MainThread handler did not
            /// run inside Publish, then run it by hand.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Posted.Add((d, state));
        }

        /// <summary>
        /// Holds the reader thread at its first read until the gate opens or half a second passes.
        /// </summary>
        private class SlowReference : IDelegateReference
        {
            private readonly Delegate _target;
            private readonly Thread _reader;
            public readonly ManualResetEventSlim Reading = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Gate = new ManualResetEventSlim();

            public SlowReference(Delegate target, Thread reader)
            {
                _target = target;
                _reader = reader;
            }

            public Delegate Target
            {
                get
                {
                    // Only the given thread's first read pauses; later reads and reads from any
                    // other thread return at once.
                    if (Thread.CurrentThread == _reader && !Reading.IsSet)
                    {
                        Reading.Set();
                        // The timeout bounds the pause: if the Subscribe on the test thread blocks
                        // until this read ends, the gate is only set after that, so without the
                        // timeout both threads would wait forever.
                        Gate.Wait(TimeSpan.FromMilliseconds(500));
                    }

                    return _target;
                }
            }
        }

        private class Subscriber
        {
            /// <summary>
            /// Static so the count survives the Subscriber instances, which the weak-subscription
            /// test deliberately leaves unreferenced.
            /// </summary>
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

            // The filter n > 1 lets 2 through and drops 1; with PublisherThread the list is
            // already filled when the assertions run.
            numberEvent.Subscribe(received.Add, ThreadOption.PublisherThread, true, n => n > 1);
            service.GetEvent<PingEvent>().Subscribe(() => pings++, true);
            numberEvent.Publish(1);
            numberEvent.Publish(2);
            service.GetEvent<PingEvent>().Publish();

            // Repeated GetEvent calls for one event type give the same instance.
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

            // A MainThread handler goes through the context the service was built with.
            numberEvent.Subscribe(onUi.Add, ThreadOption.MainThread, true);
            // A background handler run inline would block Publish until the gate times out.
            numberEvent.Subscribe(n => background.TrySetResult(gate.Wait(TimeSpan.FromSeconds(5))), ThreadOption.BackgroundThread, true);
            numberEvent.Publish(7);
            // The gate opens only after Publish returns: a background handler run inline would
            // wait out its five seconds and report false.
            gate.Set();

            Assert.Empty(onUi);
            // Only the MainThread handler goes through the context; running its one post by hand
            // delivers 7.
            var posted = Assert.Single(context.Posted);
            posted.Callback(posted.State);
            Assert.Equal(new[] { 7 }, onUi);
            Assert.True(await background.Task.WaitAsync(TimeSpan.FromSeconds(10)));

            var noContext = new QuavitoEventService(null).GetEvent<NumberEvent>();
            // With no context, a UIThread subscription is refused at Subscribe, before anything is
            // published.
            Assert.Throws<InvalidOperationException>(() => noContext.Subscribe(n => { }, ThreadOption.UIThread));
        }

        [Fact]
        public void UnsubscribeByTokenOrHandler()
        {
            var numberEvent = new NumberEvent();
            var calls = 0;
            Action<int> handler = n => calls++;

            var token = numberEvent.Subscribe(handler, true);
            // Disposing the token ends the subscription, so this Publish reaches no handler and
            // calls stays 0.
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
        public void UnsubscribeByHandlerHoldsOffASubscribeOnAnotherThread()
        {
            var numberEvent = new NumberEvent();
            Action<int> handler = n => { };

            // Null means Unsubscribe threw nothing on the other thread while Subscribe ran here;
            // afterwards the handler is gone.
            Assert.Null(ThrownBesideSubscribe(numberEvent, handler, () => numberEvent.Unsubscribe(handler)));
            Assert.False(numberEvent.Contains(handler));
        }

        [Fact]
        public void ContainsByHandlerHoldsOffASubscribeOnAnotherThread()
        {
            var numberEvent = new NumberEvent();
            Action<int> handler = n => { };
            var contains = false;

            // Contains still finds the handler despite the concurrent Subscribe.
            Assert.Null(ThrownBesideSubscribe(numberEvent, handler, () => contains = numberEvent.Contains(handler)));
            Assert.True(contains);
        }

        [Fact]
        public void WeakSubscriptionsEndWithTheirSubscriber()
        {
            var numberEvent = new NumberEvent();
            Subscriber.Calls = 0;
            var strongToken = SubscribeNewSubscriber(numberEvent, true);
            // SubscribeNewSubscriber cannot be inlined, so no local in this method keeps the
            // weakly held Subscriber reachable for the collection below.
            var weakToken = SubscribeNewSubscriber(numberEvent, false);

            GC.Collect();
            GC.WaitForPendingFinalizers();
            numberEvent.Publish(1);

            // Only the strongly held subscriber is called: 1 call, not 2.
            Assert.Equal(1, Subscriber.Calls);
            Assert.True(numberEvent.Contains(strongToken));
            Assert.False(numberEvent.Contains(weakToken));
        }

        /// <summary>
        /// Runs the call on another thread over a slow subscription and then the handler's, and
        /// subscribes on this thread while the call reads the slow one; returns what the call threw.
        /// </summary>
        private static Exception ThrownBesideSubscribe(NumberEvent numberEvent, Action<int> handler, Action call)
        {
            // Written on the worker thread and read only after Join, which makes the write visible
            // here.
            Exception thrown = null;
            var thread = new Thread(() =>
            {
                try
                {
                    call();
                }
                catch (Exception exception)
                {
                    thrown = exception;
                }
            });
            // The slow reference is bound to the worker thread, so only the call under test pauses
            // in it.
            var slow = new SlowReference(new Action<int>(n => { }), thread);
            // The filter accepts every value, and the filter reference is kept alive so only the
            // slow target is examined.
            numberEvent.Add(new EventSubscription<int>(slow, new DelegateReference(new Predicate<int>(n => true), true)));
            numberEvent.Subscribe(handler, true);

            thread.Start();
            // Waits until the worker is inside the slow read, so the next Subscribe happens
            // mid-call.
            slow.Reading.Wait();
            numberEvent.Subscribe(n => { }, true);
            // Releases the worker; if the Subscribe above had blocked, the half-second timeout
            // released it instead.
            slow.Gate.Set();
            thread.Join();
            return thrown;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TacSubscriptionToken SubscribeNewSubscriber(NumberEvent numberEvent, bool keepAlive)
        {
            // The new Subscriber is referenced only by the handler delegate, so with keepAlive
            // false nothing else holds it.
            return numberEvent.Subscribe(new Subscriber().OnNumber, keepAlive);
        }
    }
}
