/*
 * Gives brightness commands a one-line summary built from the chosen option, using the inherited
 * set-value editors unchanged.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class SetBrightnessCommandParametersViewModel : SetValueOptionsCommandParametersViewModel
	{
		/// <summary>
		/// Declared as depending on SpecificValue and Option, the two inputs read here.
		/// </summary>
		[DependsOn( "SpecificValue", "Option" )]
		public override string Summary
		{
			get
			{
				switch( Option )
				{
					case SetValueOptions.Cycle:
						return string.Format( T( "Cycle brightness", "Grid Editor" ) );

					case SetValueOptions.Increase:
						return T( "Increase brightness", "Grid Editor" );

					case SetValueOptions.Decrease:
						return T( "Decrease brightness", "Grid Editor" );

					// Specify and any unlisted option show the value; a value of 40 gives "Set
					// brightness to 40".
					default:
						return string.Format( T( "Set brightness to {0}", "Grid Editor" ), SpecificValue );
				}
			}
		}

		public SetBrightnessCommandParametersViewModel( CommandViewModel command )
			: base( command )
		{
		}
	}
}
