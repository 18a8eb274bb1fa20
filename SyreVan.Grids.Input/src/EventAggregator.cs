using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Input
{
	public class EventAggregator<T>
	{
		private readonly Action<IEnumerable<T>> _finshedReceivingMessagesCallback;
		private readonly Queue<T> _receiveQueue;
		private readonly int _millisecondsDelay;
		private readonly bool _invokeUIThread;

		private int _receivedQueuePersistCount;

		public EventAggregator(Action<IEnumerable<T>> finshedReceivingMessagesCallback, int millisecondsDelay = 250, bool uiThread = true)
		{
			_finshedReceivingMessagesCallback = finshedReceivingMessagesCallback;
			_receiveQueue = new Queue<T>();
			_millisecondsDelay = millisecondsDelay;
			_invokeUIThread = uiThread;
		}

		public void QueueMessageReceived(T message)
		{
			QueueMessagesReceived(new T[] { message });
		}

		public void QueueMessagesReceived(IEnumerable<T> messages)
		{
			lock (_receiveQueue)
			{
				foreach (var message in messages)
					_receiveQueue.Enqueue(message);

				_receivedQueuePersistCount++;

				Task.Delay(_millisecondsDelay).ContinueWith(t =>
				{
					if (_invokeUIThread)
						ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(FinishedReceivingMessages, InvokePriority.ApplicationIdle);  // current threshold is 0.25s - this provides the ability to collect "duplicate" eye gaze messages. N.B. queuing updates much more frequent, but de-duplicated before being invoked
					else
						FinishedReceivingMessages();
				});
			}
		}

		private void FinishedReceivingMessages()
		{
			// keeps track of the number of queued batches received in close proximity
			lock (_receiveQueue)

				if (--_receivedQueuePersistCount == 0 && _receiveQueue.Count != 0)
				{
					var messages = _receiveQueue.ToList();

					_receiveQueue.Clear();

					_finshedReceivingMessagesCallback(messages);
				}
		}
	}
}
