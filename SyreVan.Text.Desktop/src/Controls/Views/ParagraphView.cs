/*
 * Items control that wraps each item in a new SymbolRunView and returns no container while it is
 * unloaded, which it tracks through the Loaded and Unloaded events.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyreVan.Text.Controls.Views
{
	public class ParagraphView : ItemsControl
	{
		private bool _unloaded;
		static ParagraphView()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ParagraphView),
				new FrameworkPropertyMetadata(typeof(ParagraphView)));
		}

		public ParagraphView() : base()
		{
			Unloaded += (_, __) => _unloaded = true;
			Loaded += (_, __) => _unloaded = false;
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			if (_unloaded)
				return null;

			return new SymbolRunView();
		}
	}
}
