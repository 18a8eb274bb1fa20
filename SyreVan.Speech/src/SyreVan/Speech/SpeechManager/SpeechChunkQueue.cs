/*
 * Tracks, in order, the speech chunks handed to an engine and routes end and character-position
 * notifications to the oldest one. Enqueue tags each chunk with the smallest positive id not in
 * use and raises its Started. OnEnded removes the head and raises its Stopped, and
 * OnCharacterPosition forwards to the head only when it has no WAV stream. Chunks must therefore
 * end in the order they were queued.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Speech.SpeechEngines;

namespace SyreVan.Speech.SpeechManager
{
	public class SpeechChunkQueue
	{
		private class SpeechChunkQueueItem
		{
			public SpeechChunk speechChunk;
			public int id;
		}

		private readonly string _name;
		private Queue<SpeechChunkQueueItem> _queue = new Queue<SpeechChunkQueueItem>();

		public SpeechChunkQueue(string name)
		{
			_name = name;
		}

		public void Enqueue(SpeechChunk speechChunk)
		{
			if (speechChunk == null)
				throw new System.ArgumentNullException();

			// With ids 2 and 3 queued the loop settles on 1; with 1 and 2 it settles on 3.
			var id = 1;
			lock (_queue) {
				while (_queue.Any(c => c.id == id))
					++id;

				_queue.Enqueue(new SpeechChunkQueueItem { speechChunk = speechChunk, id = id });

				if (SpeechEngines.SpeechEngines.DebugMode)
					Logger.Instance.InfoFormat("{0} stream {1} started", _name, id);

				speechChunk.RaiseStarted();
			}
		}

		public SpeechChunk Peek()
		{
			lock (_queue) {
				var item = _queue.FirstOrDefault();
				return item != null ? item.speechChunk : null;
			}
		}

		public void OnEnded()
		{
			SpeechChunkQueueItem item;
			try {
				lock (_queue)
					item = _queue.Dequeue();
			} catch (System.InvalidOperationException) {
				// An end with nothing queued is only logged.
				Logger.Instance.WarnFormat("{0} ended without stream", _name);
				return;
			}

			if (SpeechEngines.SpeechEngines.DebugMode)
				Logger.Instance.InfoFormat("{0} stream {1} ended", _name, item.id);

			item.speechChunk.RaiseStopped();
		}

		public void OnCharacterPosition(int pos)
		{
			SpeechChunkQueueItem item;
			bool found;
			lock (_queue)
				found = _queue.TryPeek(out item);
			if (!found)
				Logger.Instance.WarnFormat("{0} character {1} reached without stream", _name, pos);
			else {
				if (SpeechEngines.SpeechEngines.DebugMode)
					Logger.Instance.InfoFormat("{0} stream {1} character {2} reached", _name, item.id, pos);

				if (item.speechChunk.WavStream == null)
					item.speechChunk.RaiseNextWord(pos);
			}
		}
	}
}
