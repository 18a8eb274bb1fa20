/*
 * Edits a command that changes a temporary accessibility setting, reusing the set-value option
 * editor. The specific-value editor is chosen by the definition's setting type: a time slider or a
 * 0.1-step number slider, each with per-setting bounds from TemporarySettings.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Access;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SetAccessSettingCommandParametersViewModel : SetValueOptionsCommandParametersViewModel
	{
		public SetAccessSettingCommandParametersViewModel( CommandViewModel command )
			: base( command )
		{
		}

		/// <summary>
		/// Views the integer SpecificValue as a count of ticks, so 1.5 seconds is stored as
		/// 15,000,000; a time round-trips only while its tick count fits in an int, about 214.7
		/// seconds.
		/// </summary>
		public TimeSpan SpecificTime {
			get => TimeSpan.FromTicks( ( long )SpecificValue );
			set => SpecificValue = ( int )value.Ticks;
		}

		/// <summary>
		/// Called from the base constructor, so it runs before this class's constructor body and
		/// its exceptions surface from construction.
		/// </summary>
		protected override CommandParameterEditorViewModelBase CreateSpecificValueParameterEditor( SetValueOptionCommandDefinition cmdDefinition )
		{
			if( !( cmdDefinition is SetAccessSettingsCommandDefinitionBase accessCmdDef ) )
				throw new InvalidOperationException( "Attempted construction of SetAccessSettingCommandParametersViewModel for non SetAccessSettingsCommandDefinitionBase" );

			// Settings listed first get a time slider; the next two get a double slider in 0.1
			// steps; any other setting type throws NotSupportedException.
			switch( accessCmdDef.TemporarySettingType )
			{
				case TemporarySetting.KeyRepeatRate:
				case TemporarySetting.BounceKeysTimeout:
				case TemporarySetting.StickyKeysTimeout:
				case TemporarySetting.UnstickStickyKeysTimeout:
				case TemporarySetting.OnScreenKeyboardTimeout:
				case TemporarySetting.MouseKeysTimeout:
				case TemporarySetting.SlowKeysTimeout:
				case TemporarySetting.ToggleKeysTimeout:
					return new TimeSliderCommandParameterEditorViewModel( () => SpecificTime, TemporarySettings.GetMinTimeSpan( accessCmdDef.TemporarySettingType ), TemporarySettings.GetMaxTimeSpan( accessCmdDef.TemporarySettingType ), T( "{0} seconds", "Grid Editor" ) );

				case TemporarySetting.KeyRepeatDelay:
				case TemporarySetting.ScreenMagnifierAmount:
					return new DoubleNumberSliderCommandParameterEditorViewModel( () => SpecificDoubleValue, TemporarySettings.GetMinDouble( accessCmdDef.TemporarySettingType ), TemporarySettings.GetMaxDouble( accessCmdDef.TemporarySettingType ), 0.1, T( "Magnification {0}x", "Grid Editor" ) );

				default:
					throw new NotSupportedException();
			}
		}
	}
}
