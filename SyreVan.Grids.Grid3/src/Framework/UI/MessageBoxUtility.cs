/*
 * Static shortcuts that look up ITranslatedMessageBoxService in the global service container on
 * every call. They forward every argument to it unchanged and return its task. The service must be
 * registered before either method is used. The optional parameters default to an OK button and no
 * preselected result.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Framework.UI
{
	public static class MessageBoxUtility
	{
		public static Task<PlatformMessageBoxResult> ShowAsync(
			string message,
			string windowTitle = null,
			PlatformMessageBoxButton messageBoxButton = PlatformMessageBoxButton.OK,
			PlatformMessageBoxResult defaultResult = PlatformMessageBoxResult.None,
			Func<PlatformMessageBoxResult, string> getButtonText = null
		)
			=> ServiceContainer.GlobalInstance.GetService<ITranslatedMessageBoxService>()
				.ShowAsync(message, windowTitle, messageBoxButton, defaultResult, getButtonText);

		/// <summary>
		/// The second tuple item is the text returned by the service alongside the chosen button.
		/// </summary>
		public static Task<Tuple<PlatformMessageBoxResult, string>> ShowTextBoxAsync(
			string message,
			string windowTitle = null,
			string initialTextBoxText = null,
			string placeholderTextBoxText = null,
			bool textBoxIsPassword = false,
			PlatformMessageBoxButton messageBoxButton = PlatformMessageBoxButton.OK,
			PlatformMessageBoxResult defaultResult = PlatformMessageBoxResult.None,
			Func<PlatformMessageBoxResult, string> getButtonText = null
		)
			=> ServiceContainer.GlobalInstance.GetService<ITranslatedMessageBoxService>()
				.ShowTextBoxAsync(
					message, windowTitle, initialTextBoxText, placeholderTextBoxText, textBoxIsPassword,
					messageBoxButton, defaultResult, getButtonText
				);
	}
}
