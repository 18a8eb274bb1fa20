/*
 * Plays a speech chunk in one piece through its voice's engine and re-raises the chunk's Started,
 * Stopped and NextWord events with this reader as sender.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Speech.SpeechEngines;

namespace SyreVan.Speech.SpeechManager.Readers
{
	class CompleteSpeechChunkReader : ISpeechChunkReader
	{
		private SpeechChunk _speechChunk;

		public event EventHandler Stopped;
		public event EventHandler Started;
		public event EventHandler<CharacterPositionEventArgs> NextWord;

		public CompleteSpeechChunkReader(SpeechChunk speechChunk)
		{
			_speechChunk = speechChunk;
			_speechChunk.Started += OnStarted;
			_speechChunk.Stopped += OnStopped;
			_speechChunk.NextWord += OnNextWord;
		}

		public Task Speak()
		{
			// An exception thrown by the engine's Speak call is logged and turned into a completed
			// false task, so it does not reach the caller.
			try {
				return _speechChunk.Voice.SpeechEngine.Speak(_speechChunk);
			} catch (Exception e) {
				Logger.Instance.Error(e.ToString());
				return Task.FromResult(false);
			}
		}

		private void OnStarted(object sender, EventArgs e)
		{
			Started?.Invoke(this, EventArgs.Empty);
		}

		private void OnStopped(object sender, EventArgs e)
		{
			Stopped?.Invoke(this, EventArgs.Empty);
		}

		private void OnNextWord(object sender, CharacterPositionEventArgs e)
		{
			NextWord?.Invoke(this, e);
		}
	}
}
