/*
 * Gives activity message handlers a shared intake with two paths. Live messages are queued, and
 * stored histories are replayed directly. Handle wraps each message, or a type plus JSON payload,
 * into the ProducerConsumer created in the constructor. Its consumer callback awaits the
 * subclass's ProcessEvent with replay left false, and OnError is attached for failures.
 * ReplayActivityMessages and StartProcessing bypass the queue and call ProcessEvent with replay
 * set to true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.MessageHandlers
{
    public abstract class ActivityMessageHandlerBase : IActivityRawMessageHandler
    {
        private readonly ILogger _logger;
        private readonly ProducerConsumer<ActivityMessage> _eventStore;
        private readonly IErrorHandlingService _errorHandlingService;

        protected ActivityMessageHandlerBase(ILogger logger, IErrorHandlingService errorHandlingService)
        {
            _logger = logger;
            _errorHandlingService = errorHandlingService;
            _eventStore = new ProducerConsumer<ActivityMessage>(async message =>
                                                            {
                                                                await ProcessEvent(message);
                                                            })
                          {
                              OnError = OnError
                          };
        }

        /// <summary>
        /// Logs the failing message's type and payload as critical, then passes the error handling
        /// service a new exception whose text carries the same details plus the original
        /// exception's ToString().
        /// </summary>
        private void OnError(ActivityMessage message, Exception exception)
        {
            _logger.LogCritical(exception, $"Could not process event. {message.Type}\n{message.Payload}");

            _errorHandlingService.TrackHandledException(
                new Exception(
                    $"Could not process event. {message.Type}\n{message.Payload}\nOriginal Exception: {exception.ToString()}"));
        }

        protected abstract Task ProcessEvent(ActivityMessage activityMessage, bool replay = false);

        public void Handle(ActivityMessage message)
        {
            _eventStore.Enqueue(message);
        }

        public void Handle(string type, JToken payload)
        {
            _eventStore.Enqueue(new ActivityMessage
            {
                Type = type,
                Payload = payload
            });
        }

        /// <summary>
        /// Each message is awaited in list order, so a message starts only after the previous one
        /// has finished; an exception ends the loop and skips the rest of the list.
        /// </summary>
        public async Task ReplayActivityMessages(List<ActivityMessage> messages)
        {
            foreach (var message in messages)
            {
                await ProcessEvent(message, true)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A null or empty array returns a completed task, because null?.Length &gt; 0 is false.
        /// Otherwise the lists are replayed in argument order inside Task.Run, and the returned
        /// task completes or faults with the whole replay.
        /// </summary>
        public Task StartProcessing(params List<ActivityMessage>[] events)
        {
            if (events?.Length > 0)
            {
                return Task.Run(async () =>
                                {
                                    foreach (var msgList in events)
                                    {
                                        await ReplayActivityMessages(msgList)
                                            .ConfigureAwait(false);
                                    }
                                });
            }

            return Task.CompletedTask;
        }
    }
}
