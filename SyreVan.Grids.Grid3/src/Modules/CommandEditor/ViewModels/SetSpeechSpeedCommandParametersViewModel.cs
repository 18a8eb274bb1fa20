/*
 * Gives speech speed commands a one-line summary built from the chosen option, using the inherited
 * set-value editors unchanged.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SetSpeechSpeedCommandParametersViewModel : SetValueOptionsCommandParametersViewModel
	{
		/// <summary>
		/// Declared as depending on SpecificValue and Option, the two values it reads.
		/// </summary>
		[DependsOn( "SpecificValue", "Option" )]
		public override string Summary
		{
			get
			{
				switch( Option )
				{
					case SetValueOptions.Cycle:
						return string.Format( T( "Cycle speech speed", "Grid Editor" ) );

					case SetValueOptions.Increase:
						return T( "Increase speech speed", "Grid Editor" );

					case SetValueOptions.Decrease:
						return T( "Decrease speech speed", "Grid Editor" );

					// Specify and any unlisted option show the value; a value of 75 gives "Set
					// speech speed to 75".
					default:
						return string.Format( T( "Set speech speed to {0}", "Grid Editor" ), SpecificValue );
				}
			}
		}

		public SetSpeechSpeedCommandParametersViewModel( CommandViewModel command )
			: base( command )
		{
		}
	}
}
