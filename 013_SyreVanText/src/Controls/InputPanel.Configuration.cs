// Stands in for the touch keyboard's COM class (TabTip's InputPanelConfiguration, an OS service): it offers no
// configuration interface, so EnableFocusTracking does nothing.
namespace SyreVan.Text.Controls
{
	public static partial class InputPanel
	{
		private class InputPanelConfiguration
		{
		}
	}
}
