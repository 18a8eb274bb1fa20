/*
 * Carries one piece of text to speak, with its voice, speed, pitch, volume, target device names
 * and optional WAV stream. Its Raise methods pass engine progress on to subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SyreVan.Speech.SpeechEngines;

namespace SyreVan.Speech.SpeechManager
{
	public class SpeechChunk
	{
		/// <summary>
		/// Event that occurs when the speech stream has ended.
		/// </summary>
		public event EventHandler Stopped;
		public event EventHandler Started;
		public event EventHandler<CharacterPositionEventArgs> NextWord;

		public SpeechEngineVoice Voice { get; private set; }
		public int Speed { get; private set; }
		public int Pitch { get; private set; }
		public int Volume { get; private set; }
		public string[] Devices { get; private set; }
		public string Text { get; private set; }
		public Stream WavStream { get; private set; }
		public int WavSampleRate { get; private set; }
		public List<int> CharPositions { get; private set; }

		/// <summary>
		/// Device names arrive as one string separated by Environment.NewLine; empty entries are
		/// dropped, and null becomes an empty array in the other constructor.
		/// </summary>
		public SpeechChunk(SpeechEngineVoice voice, int speed, int pitch, int volume, string devices, string text, Stream wavStream, int wavSampleRate) : this(voice, speed, pitch, volume, devices == null ? null : devices.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries), text, wavStream, wavSampleRate)
		{
		}

		public SpeechChunk(SpeechEngineVoice voice, int speed, int pitch, int volume, string[] devices, string text, Stream wavStream, int wavSampleRate)
		{
			Voice = voice;
			Speed = speed;
			Pitch = pitch;
			Volume = volume;
			Devices = devices ?? new string[0];
			Text = text;
			CharPositions = new List<int>();
			WavStream = wavStream;
			WavSampleRate = wavSampleRate;
		}

		/// <summary>
		/// Raises the "Stopped" event, used to mark the completion of the sound data.
		/// </summary>
		public void RaiseStopped()
		{
			Stopped?.Invoke(this, EventArgs.Empty);
		}

		public void RaiseStarted()
		{
			Started?.Invoke(this, EventArgs.Empty);
		}

		public void RaiseNextWord(int charPosition)
		{
			// A position that indexes into CharPositions is mapped through it and shifted by one:
			// with CharPositions [4, 10], position 1 gives 11. Any other position, including every
			// position while the list is empty as after construction, passes through unchanged.
			if (charPosition >= 0 && charPosition < CharPositions.Count)
				charPosition = CharPositions[charPosition] + 1;

			NextWord?.Invoke(this, new CharacterPositionEventArgs(charPosition));
		}
	}
}
