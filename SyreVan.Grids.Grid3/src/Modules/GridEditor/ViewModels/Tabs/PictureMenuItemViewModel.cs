/*
 * Carries one picture-menu entry for binding: the callback wrapped in a RelayCommand, fixed text
 * and optional no-symbol text, and an image symbol whose setter raises a property-change
 * notification so it can be swapped after construction.
 */
using SyreVan.ComponentModel;
using SyreVan.Symbols;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;

public class PictureMenuItemViewModel : ViewModelBase
{
	readonly ICommand _command;
	readonly string _text, _noSymbolText;
	ISymbol _imageSymbol;

	public ICommand Command => _command;

	public ISymbol ImageSymbol {
		get => _imageSymbol;
		set
		{
			_imageSymbol = value;
			NotifyOfPropertyChange();
		}
	}

	public string Text => _text;

	public string NoSymbolText => _noSymbolText;

	public PictureMenuItemViewModel(Action callback, ISymbol symbol, string text, string noSymbolText = null)
	{
		_command = new RelayCommand(callback);
		_imageSymbol = symbol;
		_text = text;
		_noSymbolText = noSymbolText;
	}
}
