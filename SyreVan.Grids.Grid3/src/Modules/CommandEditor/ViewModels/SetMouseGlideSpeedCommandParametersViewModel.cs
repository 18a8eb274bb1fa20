/*
 * Gives mouse glide speed commands a one-line summary built from the chosen option, using the
 * inherited set-value editors unchanged.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SetMouseGlideSpeedCommandParametersViewModel : SetValueOptionsCommandParametersViewModel
	{
		/// <summary>
		/// Declared as depending on the two inputs it reads, SpecificValue and Option.
		/// </summary>
		[DependsOn( "SpecificValue", "Option" )]
		public override string Summary
		{
			get
			{
				switch( Option )
				{
					case SetValueOptions.Increase:
						return T( "Increase glide speed", "Grid Editor" );

					case SetValueOptions.Decrease:
						return T( "Decrease glide speed", "Grid Editor" );

					// Every option other than Increase or Decrease shows the value; a value of 30
					// gives "Set glide speed to 30".
					default:
						return string.Format( T( "Set glide speed to {0}", "Grid Editor" ), SpecificValue );
				}
			}
		}

		public SetMouseGlideSpeedCommandParametersViewModel( CommandViewModel command )
			: base( command )
		{
		}
	}
}
