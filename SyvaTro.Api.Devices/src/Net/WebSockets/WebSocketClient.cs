/*
 * Wraps ClientWebSocket in an event-driven client. Open starts two background tasks: Listener
 * connects, reassembles each incoming message from 1024-byte chunks and queues events, while
 * Dispatcher runs queued actions one at a time. Event raising and outgoing sends go through the
 * same queue, so handlers and sends run one after another in queue order, never on the receive
 * loop. Dispose cancels the shared token, which ends both loops, and disposes the socket.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Devices.Logging;
using ErrorEventArgs = SyvaTro.Api.Devices.Net.WebSockets.ErrorEventArgs;

namespace SyvaTro.Api.Devices.Net.WebSockets
{
	public class WebSocketClient : IWebSocketClient
	{
		private const int ReceiveChunkSize = 1024;
		private const int SendChunkSize = 1024;

		private static readonly ILog Log = LogProvider.For<WebSocketClient>();
		private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
		/// <summary>
		/// Backed by a ConcurrentQueue, so actions come out in the order they were added.
		/// </summary>
		private readonly BlockingCollection<Func<Task>> _messageQueue = new BlockingCollection<Func<Task>>(new ConcurrentQueue<Func<Task>>());
		/// <summary>
		/// Count of 1 allows only one SendAsync on the socket at a time.
		/// </summary>
		private readonly SemaphoreSlim _sendSemaphore = new SemaphoreSlim(1);
		private readonly ClientWebSocket _ws;

		private readonly CancellationToken _cancellationToken;

		public WebSocketClient()
		{
			_ws = new ClientWebSocket
			{
				Options =
				{
					KeepAliveInterval = TimeSpan.FromSeconds(20)
				}
			};

			_cancellationToken = _cancellationTokenSource.Token;
		}

		public IWebSocketClient Open(Uri uri)
		{
			// Open returns before the connection exists; Opened signals when sending is possible.
			Task.Run(() => Listener(uri), _cancellationToken);
			Task.Run(Dispatcher, _cancellationToken);
			return this;
		}

		private void QueueAction(Action action)
		{
			// Wraps a synchronous action as an already completed task so both kinds share one
			// queue.
			_messageQueue.Add(() =>
			{
				action();
				return Task.CompletedTask;
			}, _cancellationToken);
		}

		private void QueueAction(Func<Task> action)
		{
			_messageQueue.Add(action, _cancellationToken);
		}

		private async Task Dispatcher()
		{
			while (!_cancellationToken.IsCancellationRequested)
			{
				try
				{
					// A timeout of -1 waits until an item arrives or the token is cancelled;
					// cancellation throws and is swallowed below, and then the loop condition ends
					// the loop.
					if (!_messageQueue.TryTake(out var action, -1, _cancellationToken))
						continue;

					// Awaiting each action before taking the next keeps events and sends in order;
					// an exception from a handler is only logged and the loop carries on.
					await action();
				}
				catch (OperationCanceledException)
				{
					// Ignore
				}
				catch (Exception ex)
				{
					Log.Warn(ex, "Failed to dispatch action");
				}
			}
		}

		private async Task Listener(Uri uri)
		{
			var buffer = new byte[ReceiveChunkSize];
			try
			{
				// A connect failure goes to the outer catch, which raises Error but not Closed.
				await _ws.ConnectAsync(uri, _cancellationToken);

				CallOnOpen();

				try
				{
					while (_ws.State == WebSocketState.Open)
					{
						var stringResult = new StringBuilder();
						var binaryResult = new MemoryStream();
						var decoder = Encoding.UTF8.GetDecoder();

						WebSocketReceiveResult result;
						do
						{
							// The single buffer is reused; each chunk is decoded or copied before
							// the next receive overwrites it.
							result = await _ws.ReceiveAsync(new ArraySegment<byte>(buffer), _cancellationToken);

							switch (result.MessageType)
							{
								case WebSocketMessageType.Close:
									// Answers the server's close handshake, reports the server's
									// status and description, and returns without dispatching any
									// partial message.
									await _ws.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
									CallOnClose(new CloseEventArgs((int)result.CloseStatus.GetValueOrDefault(), result.CloseStatusDescription));
									return;
								case WebSocketMessageType.Text:
									// The decoder keeps state between chunks, so a multi-byte UTF-8
									// character may span chunk boundaries.
									var value = new char[Encoding.UTF8.GetMaxCharCount(result.Count)];
									// Passing EndOfMessage as flush makes the decoder emit any
									// bytes it is still holding on the final chunk.
									var charCount = decoder.GetChars(buffer, 0, result.Count, value, 0, result.EndOfMessage);
									stringResult.Append(value, 0, charCount);
									break;
								case WebSocketMessageType.Binary:
									await binaryResult.WriteAsync(buffer, 0, result.Count, _cancellationToken);
									break;
							}
						} while (!result.EndOfMessage);

						// The type of the final chunk decides which kind of message event is
						// raised.
						switch (result.MessageType)
						{
							case WebSocketMessageType.Text:
								CallOnMessage(new MessageEventArgs(stringResult.ToString()));
								break;
							case WebSocketMessageType.Binary:
								CallOnMessage(new MessageEventArgs(binaryResult.ToArray()));
								break;
						}
					}
				}
				catch (OperationCanceledException) when (_cancellationToken.IsCancellationRequested)
				{
					CallOnClose(new CloseEventArgs((int)WebSocketCloseStatus.NormalClosure, string.Empty));
				}
				catch (Exception ex)
				{
					CallOnError(new ErrorEventArgs(ex));
					CallOnClose(new CloseEventArgs((int)WebSocketCloseStatus.EndpointUnavailable, string.Empty));
				}
				finally
				{
					// Disposes the socket however the receive loop ended.
					_ws.Dispose();
				}
			}
			catch (Exception ex)
			{
				CallOnError(new ErrorEventArgs(ex));
			}
		}

		public void SendMessage(string message)
		{
			// The state is checked only at call time; the queued send runs later.
			if (_ws.State != WebSocketState.Open)
				 throw new System.InvalidOperationException("Connection is not open.");

			// Queuing keeps sends in call order and after any events already waiting.
			QueueAction(() => SendMessageAsync(message));
		}

		private async Task SendMessageAsync(string message)
		{
			var messageBuffer = Encoding.UTF8.GetBytes(message);
			// Chunk count example: 2500 bytes gives ceil(2.44) = 3 chunks of 1024, 1024 and 452
			// bytes, with only the last marked as end of message. An empty string gives 0 chunks
			// and sends nothing.
			var messagesCount = (int)Math.Ceiling(messageBuffer.Length / (double)SendChunkSize);

			for (var i = 0; i < messagesCount; i++)
			{
				var offset = (SendChunkSize * i);
				var count = SendChunkSize;
				var lastMessage = (i + 1) == messagesCount;

				// Shortens only the final chunk to the bytes that remain.
				if ((count * (i + 1)) > messageBuffer.Length)
				{
					count = messageBuffer.Length - offset;
				}

				await _sendSemaphore.WaitAsync(_cancellationToken);
				try
				{
					// Errors here are turned into Error and Closed events instead of being thrown,
					// and the loop then goes on to the next chunk.
					await _ws.SendAsync(new ArraySegment<byte>(messageBuffer, offset, count), WebSocketMessageType.Text, lastMessage, _cancellationToken);
				}
				catch (OperationCanceledException) when (_cancellationToken.IsCancellationRequested)
				{
					CallOnClose(new CloseEventArgs((int)WebSocketCloseStatus.NormalClosure, string.Empty));
				}
				catch (Exception ex)
				{
					CallOnError(new ErrorEventArgs(ex));
					CallOnClose(new CloseEventArgs((int)WebSocketCloseStatus.EndpointUnavailable, string.Empty));
				}
				finally
				{
					_sendSemaphore.Release();
				}
			}
		}

		/// <summary>
		/// The handler is read when the dispatcher runs the action, not when the event is queued.
		/// </summary>
		private void CallOnError(ErrorEventArgs args)
		{
			QueueAction(() => Error?.Invoke(this, args));
		}

		private void CallOnMessage(MessageEventArgs args)
		{
			QueueAction(() => Message?.Invoke(this, args));
		}

		private void CallOnClose(CloseEventArgs e)
		{
			QueueAction(() => Closed?.Invoke(this, e));
		}

		private void CallOnOpen()
		{
			QueueAction(() => Opened?.Invoke(this, EventArgs.Empty));
		}

		public void Dispose()
		{
			// Cancelling first stops the dispatcher's wait and the pending receive; the socket is
			// disposed here and again in Listener's finally.
			_cancellationTokenSource.Cancel();
			_ws.Dispose();
		}

		public event EventHandler Opened;
		public event EventHandler<MessageEventArgs> Message;
		public event EventHandler<CloseEventArgs> Closed;
		public event EventHandler<ErrorEventArgs> Error;
	}

	public class WebSocketClientFactory : IWebSocketClientFactory
	{
		public static readonly IWebSocketClientFactory Default = new WebSocketClientFactory();

		public IWebSocketClient CreateClient()
		{
			return new WebSocketClient();
		}
	}

	public static class WebSocketClientFluentEventExtensions
	{
		public static IWebSocketClient OnOpen(this IWebSocketClient client, Action<IWebSocketClient> callback)
		{
			// Events are raised with the client as sender, so the cast yields the client that
			// raised them.
			client.Opened += (sender, args) => callback(sender as IWebSocketClient);
			return client;
		}

		public static IWebSocketClient OnClose(this IWebSocketClient client, Action<IWebSocketClient, CloseEventArgs> callback)
		{
			client.Closed += (sender, args) => callback(sender as IWebSocketClient, args);
			return client;
		}

		public static IWebSocketClient OnMessage(this IWebSocketClient client, Action<IWebSocketClient, MessageEventArgs> callback)
		{
			client.Message += (sender, args) => callback(sender as IWebSocketClient, args);
			return client;
		}

		public static IWebSocketClient OnError(this IWebSocketClient client, Action<IWebSocketClient, Exception> callback)
		{
			// Passes only the exception, not the event args.
			client.Error += (sender, args) => callback(sender as IWebSocketClient, args.Exception);
			return client;
		}
	}
}
