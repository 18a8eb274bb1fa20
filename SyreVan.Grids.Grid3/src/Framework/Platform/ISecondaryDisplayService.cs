/*
 * Contract for driving a second display: sending text, busy messages and images, clearing it, and
 * controlling its power and brightness, with its size and rotation read from DisplayInfo; it is
 * disposable.
 */
namespace SyreVan.Grids.Grid3.Framework.Platform
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using SyreVan.Grids.Grid3.Framework.Speech;
	using SyreVan.Text.ObjectModel;
	using SyreVan.Text.ObjectModel.Controller;

	public interface ISecondaryDisplayService : IDisposable
	{
		void SendText(TextBase textUpToCaret, TextBase speakText, MoveInsertionPointUnit unit, WordIndexChange wordIndexChanged, SpeechLanguageOptions options, int speechSpeed = 50, bool forceUpdateText = false);

		void SendBusyMessage(string language);

		void Clear(bool defaultToNonSymbolsColour = false);

		bool CanConnect();

		bool IsPowered();

		/// <summary>
		/// The requested state is a SecondScreenStatus, so it can be On, Off or Sleep.
		/// </summary>
		void PowerOn(SecondScreenStatus powerStatus);

		void CyclePowerWithLogo(bool turnOn = false);

		void CyclePowerWithText(bool turnOn, TextBase text, SpeechLanguageOptions options);

		void Stop();

		IDisplayInfo DisplayInfo { get; }

		void SetBrightness(double ratio);

		void SendImages(List<Stream> images, int repeatCount = 0);
	}
}
