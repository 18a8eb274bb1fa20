namespace SyreVan.Grids.Grid3.Framework.UI
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// Defines a mechanism that presents a message to the user with the option to assign the result to a button's text.
	/// </summary>
	public interface ITranslatedMessageBoxService
	{
		/// <summary>
		/// Presents a message to the user with the option to assign the result to a button's text.
		/// </summary>
		/// <param name="message">The message that will be displayed within the tab on the dialog.</param>
		/// <param name="windowTitle">The title that will be displayed on the dialog.</param>
		/// <param name="messageBoxButton">The buttons that will be placed on the dialog.</param>
		/// <param name="defaultResult">The result to assign to the default button (the enter key).</param>
		/// <param name="getButtonText">A function that retrieves the text to display on the button from the result.</param>
		Task<PlatformMessageBoxResult> ShowAsync(
			string message,
			string windowTitle,
			PlatformMessageBoxButton messageBoxButton,
			PlatformMessageBoxResult defaultResult,
			Func<PlatformMessageBoxResult, string> getButtonText);

		/// <summary>
		/// Presents a message to the user along with an editable box containing text with the option to assign the result to a button's text.
		/// </summary>
		/// <param name="message">The message that will be displayed within the tab on the dialog.</param>
		/// <param name="windowTitle">The title that will be displayed on the dialog.</param>
		/// <param name="initialTextBoxText">The initial text object that will appear in the text box.</param>
		/// <param name="messageBoxButton">The buttons that will be placed on the dialog.</param>
		/// <param name="defaultResult">The result to assign to the default button (the enter key).</param>
		/// <param name="getButtonText">A function that retrieves the text to display on the button from the result.</param>
		Task<Tuple<PlatformMessageBoxResult,string>> ShowTextBoxAsync(
			string message,
			string windowTitle,
			string initialTextBoxText,
			string placeholderTextBoxText,
			bool textBoxIsPassword,
			PlatformMessageBoxButton messageBoxButton,
			PlatformMessageBoxResult defaultResult,
			Func<PlatformMessageBoxResult, string> getButtonText);
	}
}
