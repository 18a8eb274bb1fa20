/*
 * Event data carrying a character position in the spoken text, fixed at construction.
 */
using System;

namespace SyreVan.Speech.SpeechManager
{
	public class CharacterPositionEventArgs : EventArgs
	{
		public int CharacterPosition { get; private set; }

		public CharacterPositionEventArgs(int characterPosition)
		{
			CharacterPosition = characterPosition;
		}
	}
}
