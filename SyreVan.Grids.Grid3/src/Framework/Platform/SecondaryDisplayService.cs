/*
 * Stand-in for the communication device's second screen, the small display on its back that shows the
 * other person what is being said. This computer has none: it can't be connected or powered, and what is
 * sent to it is not shown anywhere.
 */
namespace SyreVan.Grids.Grid3.Framework.Platform
{
	using System.Collections.Generic;
	using System.IO;
	using SyreVan.Grids.Grid3.Framework.Speech;
	using SyreVan.Text.ObjectModel;
	using SyreVan.Text.ObjectModel.Controller;

	public sealed class SecondaryDisplayService : ISecondaryDisplayService
	{
		public IDisplayInfo DisplayInfo => null;

		public bool CanConnect() => false;

		public bool IsPowered() => false;

		public void PowerOn(SecondScreenStatus powerStatus)
		{
		}

		public void CyclePowerWithLogo(bool turnOn = false)
		{
		}

		public void CyclePowerWithText(bool turnOn, TextBase text, SpeechLanguageOptions options)
		{
		}

		public void SendText(TextBase textUpToCaret, TextBase speakText, MoveInsertionPointUnit unit, WordIndexChange wordIndexChanged, SpeechLanguageOptions options, int speechSpeed = 50, bool forceUpdateText = false)
		{
		}

		public void SendBusyMessage(string language)
		{
		}

		public void SendImages(List<Stream> images, int repeatCount = 0)
		{
		}

		public void SetBrightness(double ratio)
		{
		}

		public void Clear(bool defaultToNonSymbolsColour = false)
		{
		}

		public void Stop()
		{
		}

		public void Dispose()
		{
		}
	}
}
