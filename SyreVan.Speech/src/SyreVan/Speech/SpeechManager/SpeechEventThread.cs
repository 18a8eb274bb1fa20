/*
 * Passes a reader's events to one background task so handlers run one at a time in arrival order.
 * OnEvent appends under a lock and starts the worker if none is running. RaiseEvents drains the
 * list and clears _eventsThread under the same lock once it empties, so a later event starts a
 * fresh worker.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.Speech.SpeechManager.Readers;

namespace SyreVan.Speech.SpeechManager
{
	class SpeechEventThread
	{
		private class SpeechEvent
		{
			public bool Started;
			public bool Stopped;
			public bool NextWord;
			public CharacterPositionEventArgs NextWordEventArgs;
		}

		private readonly List<SpeechEvent> _speechEvents;
		private Task _eventsThread;

		public event EventHandler Stopped;
		public event EventHandler Started;
		public event EventHandler<CharacterPositionEventArgs> NextWord;

		public SpeechEventThread()
		{
			_speechEvents = new List<SpeechEvent>();
		}

		public void Listen(ISpeechChunkReader reader)
		{
			reader.Started += OnStarted;
			reader.Stopped += OnStopped;
			reader.NextWord += OnNextWord;
		}

		private void OnStarted(object sender, EventArgs e)
		{
			OnEvent(new SpeechEvent { Started = true });
		}

		private void OnStopped(object sender, EventArgs e)
		{
			OnEvent(new SpeechEvent { Stopped = true });
		}

		private void OnNextWord(object sender, CharacterPositionEventArgs e)
		{
			OnEvent(new SpeechEvent { NextWord = true, NextWordEventArgs = e });
		}

		private void OnEvent(SpeechEvent speechEvent)
		{
			lock (_speechEvents) {
				// Any pending NextWord is dropped when a new event arrives, so only the latest
				// position survives: [Started, NextWord(3)] plus NextWord(8) becomes [Started,
				// NextWord(8)].
				for (var i = 0; i < _speechEvents.Count; i++) {
					if (_speechEvents[i].NextWord)
						_speechEvents.RemoveAt(i--);
				}

				_speechEvents.Add(speechEvent);
				if (_eventsThread == null)
					_eventsThread = Task.Factory.StartNew(RaiseEvents);
			}
		}

		private void RaiseEvents()
		{
			while (true) {
				SpeechEvent speechEvent;

				lock (_speechEvents) {
					if (_speechEvents.Count == 0) {
						_eventsThread = null;
						break;
					}
					speechEvent = _speechEvents[0];
					_speechEvents.RemoveAt(0);
				}

				try {
					if (speechEvent.Started)
						Started?.Invoke(this, EventArgs.Empty);
					else if (speechEvent.Stopped)
						Stopped?.Invoke(this, EventArgs.Empty);
					else if (speechEvent.NextWord)
						NextWord?.Invoke(this, speechEvent.NextWordEventArgs);
				} catch (Exception e) {
					// A throwing handler is logged, and the loop goes on with the remaining
					// events.
					Logger.Instance.WarnFormat("RaiseEvents: {0}", e);
				}
			}
		}
	}
}
