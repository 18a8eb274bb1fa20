// The touch keyboard's configuration class: on Windows the OS's COM class (CLSID_InputPanelConfiguration, TabTip's
// InputPanelConfiguration); elsewhere it stands in for that OS service and offers no configuration interface, so
// EnableFocusTracking does nothing.
#if WINDOWS
using System.Runtime.InteropServices;
#endif

namespace SyreVan.Text.Controls
{
	public static partial class InputPanel
	{
#if WINDOWS
		[ComImport]
		[Guid("2853ADD3-F096-4C63-A78F-7FA3EA837FB7")]
#endif
		private class InputPanelConfiguration
		{
		}
	}
}
