/*
 * Gives speech pitch commands a one-line summary built from the chosen option, using the inherited
 * set-value editors unchanged.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SetSpeechPitchCommandParametersViewModel : SetValueOptionsCommandParametersViewModel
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
						return string.Format( T( "Cycle speech pitch", "Grid Editor" ) );

					case SetValueOptions.Increase:
						return T( "Increase speech pitch", "Grid Editor" );

					case SetValueOptions.Decrease:
						return T( "Decrease speech pitch", "Grid Editor" );

					// Specify and any unlisted option show the value; a value of 60 gives "Set
					// speech pitch to 60".
					default:
						return string.Format( T( "Set speech pitch to {0}", "Grid Editor" ), SpecificValue );
				}
			}
		}

		public SetSpeechPitchCommandParametersViewModel( CommandViewModel command )
			: base( command )
		{
		}
	}
}
