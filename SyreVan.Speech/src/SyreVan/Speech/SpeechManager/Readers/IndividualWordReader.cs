/*
 * Speaks a chunk one word at a time with a pause between words. The constructor splits the text on
 * whitespace into word chunks with the original settings. Each word's Stopped schedules the next
 * word after the pause until the queue is empty or BeforeStop clears it; the reader then raises
 * Stopped and detaches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Speech.SpeechEngines;

namespace SyreVan.Speech.SpeechManager.Readers
{
	class IndividualWordReader : ISpeechChunkReader
	{
		private int _wordPauseTime;
		private ISpeechEngine _speechEngine;
		private Queue<SpeechChunk> _speechChunks;
		private readonly SpeechEngines.SpeechEngines _speechEngines;

		public event EventHandler Stopped;
		public event EventHandler Started;
		public event EventHandler<CharacterPositionEventArgs> NextWord;

		public IndividualWordReader(SpeechChunk speechChunk, int wordPauseTime, SpeechEngines.SpeechEngines speechEngines)
		{
			_speechEngines = speechEngines;
			_speechEngines.BeforeStop += OnBeforeStop;

			_wordPauseTime = wordPauseTime;

			_speechEngine = speechChunk.Voice.SpeechEngine;

			_speechChunks = new Queue<SpeechChunk>();

			var str = speechChunk.Text;
			var sb = new StringBuilder();
			var offsetWordStart = 0;
			// Running to i == Length flushes the last word. For "hi  there" the words are "hi" at
			// offset 0 and "there" at offset 4, since each whitespace moves the start past itself.
			for (var i = 0; i <= str.Length; i++) {
				if (i == str.Length || Char.IsWhiteSpace(str[i])) {
					if (sb.Length != 0) {
						var wordSpeechChunk = new SpeechChunk(speechChunk.Voice, speechChunk.Speed, speechChunk.Pitch, speechChunk.Volume, speechChunk.Devices, sb.ToString(), speechChunk.WavStream, speechChunk.WavSampleRate);
						var offset = offsetWordStart;
						// Only the first word reports Started, so listeners see a single start for
						// the whole text.
						if (_speechChunks.Count == 0)
							wordSpeechChunk.Started += OnStarted;
						wordSpeechChunk.Stopped += OnStopped;
						// offset is captured per word, so each handler adds its own word's start
						// and turns a position inside the word into one in the full text.
						wordSpeechChunk.NextWord += (s, e) => OnNextWord(s, e.CharacterPosition + offset);
						_speechChunks.Enqueue(wordSpeechChunk);
						sb.Clear();
					}
					offsetWordStart = i + 1;
				} else {
					sb.Append(str[i]);
				}
			}
		}

		public Task Speak()
		{
			try {
				// Dequeue on an empty queue, such as text that is all whitespace, throws and is
				// logged here.
				return _speechEngine.Speak(_speechChunks.Dequeue());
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
			if (!RaiseSpeechChunksEmpty()) {
				Task.Factory.StartNew(() => {
					Thread.Sleep(_wordPauseTime);

					// Checked again after the pause because BeforeStop may have cleared the queue
					// meanwhile.
					if (!RaiseSpeechChunksEmpty())
						Speak();
				});
			}
		}

		private void OnNextWord(object sender, int e)
		{
			NextWord?.Invoke(this, new CharacterPositionEventArgs(e));
		}

		private void OnBeforeStop(object sender, EventArgs e)
		{
			_speechChunks.Clear();
		}

		private bool RaiseSpeechChunksEmpty()
		{
			if (_speechChunks.Count != 0)
				return false;
			_speechEngines.BeforeStop -= OnBeforeStop;
			Stopped?.Invoke(this, EventArgs.Empty);
			return true;
		}
	}
}
