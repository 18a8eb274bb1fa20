/*
 * Exposes the editor's custom routed commands as static properties. EnsureCommand creates each one
 * lazily on first access and returns the same instance on every later access. The property name
 * serves as both the command's text and its name, with Commands as the owner type. Bindings and
 * key-mapping code that refer to, say, Commands.EnterText therefore all share one RoutedUICommand.
 */
using System.Windows.Input;

namespace SyreVan.Text.Controls
{
	/// <summary>
	/// A collection of the XFit Text routed commands.
	/// </summary>
	public static class Commands
	{
		private static readonly object _synchronize = new object();
		private static RoutedUICommand? _enterText;
		public static RoutedUICommand EnterText { get { return EnsureCommand(ref _enterText, nameof(EnterText)); } }

		private static RoutedUICommand? _highlightText;
		public static RoutedUICommand HighlightText { get { return EnsureCommand(ref _highlightText, nameof(HighlightText)); } }

		private static RoutedUICommand? _moveLeftBySentence;
		public static RoutedUICommand MoveLeftBySentence { get { return EnsureCommand(ref _moveLeftBySentence, nameof(MoveLeftBySentence)); } }

		private static RoutedUICommand? _moveRightBySentence;
		public static RoutedUICommand MoveRightBySentence { get { return EnsureCommand(ref _moveRightBySentence, nameof(MoveRightBySentence)); } }

		private static RoutedUICommand? _selectLeftBySentence;
		public static RoutedUICommand SelectLeftBySentence { get { return EnsureCommand(ref _selectLeftBySentence, nameof(SelectLeftBySentence)); } }

		private static RoutedUICommand? _selectRightBySentence;
		public static RoutedUICommand SelectRightBySentence { get { return EnsureCommand(ref _selectRightBySentence, nameof(SelectRightBySentence)); } }

		private static RoutedUICommand? _setSymbol;
		public static RoutedUICommand SetSymbol { get { return EnsureCommand(ref _setSymbol, nameof(SetSymbol)); } }

		private static RoutedUICommand? _setSkinTone;
		public static RoutedUICommand SetSkinTone { get { return EnsureCommand(ref _setSkinTone, nameof(SetSkinTone)); } }

		private static RoutedUICommand? _replacePreviousSymbol;
		public static RoutedUICommand ReplacePreviousSymbol { get { return EnsureCommand(ref _replacePreviousSymbol, nameof(ReplacePreviousSymbol)); } }

		private static RoutedUICommand EnsureCommand(ref RoutedUICommand? command, string commandPropertyName)
		{
			// One lock object guards every backing field, and the null check runs inside it, so
			// only the first caller for a given field constructs that command.
			lock (_synchronize)
			{
				if (command == null)
				{
					command = new RoutedUICommand(commandPropertyName, commandPropertyName, typeof(Commands));
				}
			}
			return command;
		}

	}

}
