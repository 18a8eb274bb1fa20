using System.Runtime.InteropServices;

namespace SyreVan.Text.Controls
{
	/// <summary>
	/// Provides utility functions for managing the TabTip touch keyboard.
	/// </summary>
	public static partial class InputPanel
	{
		/// <summary>
		/// Tells TabTip to start monitoring input focus changes.
		/// </summary>
		/// <remarks>
		/// See : https://msdn.microsoft.com/en-us/library/windows/desktop/dn320124(v=vs.85).aspx
		/// </remarks>
		public static void EnableFocusTracking()
		{
			var configuration = new InputPanelConfiguration() as IInputPanelConfiguration;
			if (configuration != null)
			{
				configuration.EnableFocusTracking();
			}
		}

		#region COM Interfaces

		[ComImportAttribute]
		[GuidAttribute("41C81592-514C-48BD-A22E-E6AF638521A6")]
		[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
		private interface IInputPanelConfiguration
		{
			[PreserveSig]
			int EnableFocusTracking();
		}

		#endregion // COM Interfaces
	}
}
